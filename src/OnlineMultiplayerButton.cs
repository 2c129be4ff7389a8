/*
 * Clicking loads the OnlineMainLobby scene.
 */
using UnityEngine;

public class OnlineMultiplayerButton : MonoBehaviour
{
	void OnClick()
	{
		Application.LoadLevel("OnlineMainLobby");		
	}
}
