/*
 * Opens and closes the pause overlay as a toggle. Opening darkens and stretches the backlight
 * panel, saves the current game view, and switches to the options view. It also clears tutorial UI
 * and adds the pause prefab with a screen-sized collider. A second call removes the overlay,
 * restores the saved view and resets the backlight.
 */
using UnityEngine;

public class OptionsUIScript : MonoBehaviour 
{
    public GameObject PauseMenuPrefab;
    public GameObject backLightParent;
    
    private GameObject m_pauseMenu;
    private ViewManager.GameView m_currentview;
    
    public OptionsUIScript()
    {
        
    }

    public void InitPauseMenu()
    {
        
        // A live m_pauseMenu means the overlay is open, so this call closes it.
        if (m_pauseMenu != null)
        {
            ExitPauseMenu();
            GUI_Manager.GetInstance().ChangeGameScene(m_currentview);
            backLightParent.GetComponent<UIPanel>().alpha = 0f;
            backLightParent.GetComponentInChildren<UIStretch>().style = UIStretch.Style.None;
            backLightParent.transform.localScale = new Vector3(1f, 1f, 1f);

        }
        else
        {
            backLightParent.GetComponent<UIPanel>().alpha = 0.8f;
            backLightParent.GetComponentInChildren<UIStretch>().style = UIStretch.Style.Both;
            m_currentview = GUI_Manager.GetInstance().getCurrentGameview();
            GUI_Manager.GetInstance().ChangeGameScene(ViewManager.GameView.OptionsView);
            GUI_Manager.GetInstance().GetTutorialSystem().CleanTutorialMenu();
            Vector2 standardResolution = GUI_Manager.GetInstance().GetStandardResolution();
            GameObject options = NGUITools.AddChild(this.gameObject, PauseMenuPrefab);
            m_pauseMenu = options;
            NGUITools.AddWidgetCollider(m_pauseMenu);
            // The collider covers the standard screen area, and its center moves to z -0.5 while
            // keeping x and y.
            m_pauseMenu.GetComponent<BoxCollider>().size = new Vector3(standardResolution.x, standardResolution.y, 0f);
            m_pauseMenu.GetComponent<BoxCollider>().center = new Vector3(m_pauseMenu.GetComponent<BoxCollider>().center.x, m_pauseMenu.GetComponent<BoxCollider>().center.y, -0.5f);
        }
    }
    /// <summary>
    /// Only removes the overlay and leaves the view and backlight as they are; InitPauseMenu and
    /// CleanBlackHighlight reset those separately.
    /// </summary>
    public void ExitPauseMenu()
    {
        removePauseMenu();
    }

    public OptionsUIScript GetPauseMenu()
    {        
        // Returns the OptionsUIScript found on this object, normally this same instance.
        return this.gameObject.GetComponent<OptionsUIScript>();
        
    }

    public void CleanBlackHighlight()
    {
        backLightParent.GetComponent<UIPanel>().alpha = 0f;
        backLightParent.GetComponentInChildren<UIStretch>().style = UIStretch.Style.None;
        backLightParent.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void removePauseMenu()
    {
        GUI_Manager.GetInstance().GetCodex().CleanCodexUI();
        GUI_Manager.GetInstance().DestroyGUIElement(m_pauseMenu);
        m_pauseMenu = null;
    }
}
