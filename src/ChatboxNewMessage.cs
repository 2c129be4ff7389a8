/*
 * A click toggles the chat box position through the GUI manager.
 */
using UnityEngine;

public class ChatboxNewMessage : MonoBehaviour {

    private void OnClick( ) {
        GUI_Manager.GetInstance().GetChatBoxUI().TogglePosition();
    }
}
