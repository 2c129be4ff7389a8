/*
 * Closes the tutorial menu on a left or right mouse click and shows a tooltip while hovered;
 * closing also clears that tooltip through the pop system.
 */
using UnityEngine;

public class CloseTutorialButton : MonoBehaviour {
   
    string m_toolTip = "Close tutorial";

    void OnClick() {
        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.promt_close);
        // In NGUI, currentTouchID is -1 for the left mouse button and -2 for the right, so touches
        // play the sound but do not close.
        if (UICamera.currentTouchID == -1 || UICamera.currentTouchID == -2) {
            GUI_Manager.GetInstance().GetTutorialSystem().CleanTutorialMenu();
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }

    void OnHover(bool hover) {
        if (hover) {
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip);
        } else {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }

}
