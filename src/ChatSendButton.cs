/*
 * Submits the chat message, playing the select sound, only when the input label isn't empty and
 * the game manager reports that a message is being written. Hovering shows a tooltip.
 */
using UnityEngine;

public class ChatSendButton : MonoBehaviour {

    public ChatboxUI Chatbox;
    public UILabel ChatInput;
    private string m_tooltip = "Send chat message to all other players.";

    public void OnClick() {
        if(ChatInput.text != string.Empty && GameManager.GetCurrentGameManager.GetIsWritingChatMessage() ) {
            SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
            Chatbox.OnSubmit();
        }
    }

    #region MouseOvers
    void OnHover( bool hover) {
        if(hover) {
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger( m_tooltip );
        }
        else {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
     }
    #endregion
}
