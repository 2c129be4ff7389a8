/*
 * Chat box toggle button. A left click plays a sound and toggles the chat box, and ChatIconToggle
 * mirrors the icon by flipping the sign of its x scale. Hovering shows a tooltip.
 */
using UnityEngine;

public class ChatboxToggle : MonoBehaviour {
    
    public ChatboxUI Chatbox;
    
    private float normalState = 0.0f;
    private float flipState = 0.0f;

    private string m_tooltip = "Toggle chatbox visibility.";

    void Start() {
        // Both states are captured in Start. A ChatIconToggle call before Start would set the x
        // scale to 0 and collapse the icon.
        normalState = transform.localScale.x;
        flipState = -normalState;
    }

    private void OnClick() {
        if(UICamera.currentTouchID == -1) {
            SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
            Chatbox.TogglePosition();
        }
    }

    public void ChatIconToggle(bool state) {
        if(state) {
            changeRotation(normalState);
        }
        else {
            changeRotation(flipState);
        }
    }

    private void changeRotation(float rotation) {
        // Only the x scale changes; y and z keep their current values.
        transform.localScale = new Vector3(rotation, transform.localScale.y, transform.localScale.z);
    }

    #region MouseOver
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
