/*
 * Pages the tutorial texture on TextureParent on a left click, with RollDown choosing both the
 * direction and the tooltip text. While hovered it tints its sprite with the highlight color and
 * shows the tooltip, and on exit it restores white and clears the tooltip.
 */
using UnityEngine;

public class PageChangerButton : MonoBehaviour {

    public GameObject TextureParent;
    string m_toolTipUp = "Page Up";
    string m_toolTipDown = "Page Down";

    Color m_normalColor = Color.white;
    Color m_highlightColor = new Color(128.0f / 255.0f, 1.0f, 180.0f / 255.0f);

    public bool RollDown;

 // Use this for initialization


    void Start() {
        // Gives the widget a collider fitted to it so UICamera can send it click and hover events.
        NGUITools.AddWidgetCollider(gameObject);
    }

    void OnClick() {
        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
        // Only the left mouse button turns the page; the select sound still plays for any click.
        if (UICamera.currentTouchID == -1) {
            if (RollDown) {
                TextureParent.GetComponent<ChangeTutorialTexture>().PageDown();
            } else {
                TextureParent.GetComponent<ChangeTutorialTexture>().PageUp();
            }
        }

    }

    void HideButton(bool state) {
        gameObject.SetActive(state);
    }

    void OnHover(bool hover) {
        if (hover) {
            gameObject.GetComponent<UISprite>().color = m_highlightColor;
            if (RollDown) {
                GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTipDown);
            } else {
                GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTipUp);
            }
        } else {
            gameObject.GetComponent<UISprite>().color = m_normalColor;
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }

}
