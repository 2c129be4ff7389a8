/*
 * Loads the LAN main lobby scene when clicked.
 */
using UnityEngine;

public class LANButton : MonoBehaviour {

    void OnClick()
    {
        Application.LoadLevel("LANMainLobby");
    }
}
