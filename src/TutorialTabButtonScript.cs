/*
 * Acts as one tutorial tab. Opening it loads its texture into the ChangeTutorialTexture on
 * TutorialParent and jumps to the stored page. It then asks the TutorialUI on its parent to mark
 * it active by object name. TutorialUI calls SetAsActive back on the tabs, which colors the child
 * sprite and records that color so hover exit restores it. Hover shows a tooltip built around the
 * child label's text.
 */
using UnityEngine;

public class TutorialTabButtonScript : MonoBehaviour {
      
    public Texture texture;
    bool m_isActive;
    
    public GameObject TutorialParent;
    string m_tabTooltip01 = "You can check ";
    string m_tabTooltip02 = " tutorial from here.";
    /// <summary>
    /// Page opened by the next InitThisTutorial; starts at 1 and is overwritten by the page-number
    /// overload and SetTutorialStage.
    /// </summary>
    int m_tutorialStage = 1;

    Color m_ActiveColor = new Color(128.0f / 255.0f, 1.0f, 180.0f / 255.0f);
    Color m_normalColor = Color.white;
    Color m_highLightColor = new Color(128.0f / 255.0f, 1.0f, 180.0f / 255.0f);
    /// <summary>
    /// Holds the active or normal color, so leaving hover restores the selection state rather than
    /// plain white.
    /// </summary>
    Color m_currentColor = Color.white;


    public void SetTutorialStage(int tutorialSlideStage) {
        m_tutorialStage = tutorialSlideStage;
    }
    public int GetTutorialStage() {
        return m_tutorialStage;
    }

    public void InitThisTutorial() {

        TutorialParent.GetComponent<ChangeTutorialTexture>().ChangeTexture(texture, this.gameObject);
        TutorialParent.GetComponent<ChangeTutorialTexture>().JumpToPage(m_tutorialStage);
        // Requires a TutorialUI on the parent object, which deactivates the listed tabs and then
        // activates the one whose name matches this object's.
        this.gameObject.transform.parent.gameObject.GetComponent<TutorialUI>().SetTutorialToActive(this.gameObject.name);
    }

    public void InitThisTutorial(int pageNumber) {
        m_tutorialStage = pageNumber;
        TutorialParent.GetComponent<ChangeTutorialTexture>().ChangeTexture(texture, this.gameObject);
        TutorialParent.GetComponent<ChangeTutorialTexture>().JumpToPage(m_tutorialStage);
        this.gameObject.transform.parent.gameObject.GetComponent<TutorialUI>().SetTutorialToActive(this.gameObject.name);
    }



    public void SetAsActive(bool state) {
        m_isActive = state;
        if (m_isActive) {
            m_currentColor = m_ActiveColor;
            gameObject.GetComponentInChildren<UISprite>().color = m_ActiveColor;
        } else {
            m_currentColor = m_normalColor;
            gameObject.GetComponentInChildren<UISprite>().color = m_normalColor;
        }
    }

    void OnClick() {
        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
        if (UICamera.currentTouchID == -1) {
            InitThisTutorial();
        }
    }

    void OnHover(bool hover) {
        if (hover) {
            gameObject.GetComponentInChildren<UISprite>().color = m_highLightColor;
            // For example, a label reading Basics yields "You can check Basics tutorial from
            // here."
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_tabTooltip01 + gameObject.GetComponentInChildren<UILabel>().text + m_tabTooltip02);
        } else {
            gameObject.GetComponentInChildren<UISprite>().color = m_currentColor;
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }

}
