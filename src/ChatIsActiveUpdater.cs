/*
 * Keeps chat-writing mode in step with the input field's focus. A click turns writing mode on, and
 * Update then polls the label each frame. Writing is cancelled through the chat box UI when the
 * label shows "...", when it shows "|" while the input is disabled or on a left press, or when no
 * caret has appeared for over 0.15 seconds.
 */
using UnityEngine;

public class ChatIsActiveUpdater : MonoBehaviour {

    private bool activeUpdate = false;
    private float m_timer = 0.0f;

    public void OnClick() {
        GameManager.GetCurrentGameManager.IsWritingChatMessage(true);
        activeUpdate = true;
        m_timer = 0.0f;
    }
    
    private void resetFocus() {
        GUI_Manager.GetInstance().GetChatBoxUI().CancelMessageWriting();
        activeUpdate = false;
    }

   void Update() {
        if(activeUpdate) {
            ActiveUpdateLoop();
            if(Input.GetMouseButtonDown(0)) {
                string myLabelText = gameObject.GetComponent<UILabel>().text;
                if(myLabelText == "...") {
                    resetFocus();
                }
                if(myLabelText == "|") {
                    resetFocus();
                }
            }
        }
    }

    public bool GetIsInputfieldActive() {
        return gameObject.GetComponent<UIInput>().enabled;
    }

    private void ActiveUpdateLoop() {
        string myLabelText = gameObject.GetComponent<UILabel>().text;
        if(myLabelText == "...") {
            resetFocus();
        }

        if(gameObject.GetComponent<UIInput>().enabled == false) {
            if(myLabelText == "|") {
                resetFocus();
            }
        }
        else {
            // The blinking caret "|" means the field still has focus, so seeing it resets the
            // timer; an absence longer than 0.15 seconds counts as lost focus.
            if(myLabelText.IndexOf('|') >= 0) {
                m_timer = 0.0f;
            }
            else {
                m_timer += 1.0f * Time.deltaTime;
                if(m_timer > 0.15f) {
                    resetFocus();
                }
            }
        }
    }
}
