/*
 * Shows the stored fullscreen setting as a Yes/No popup and reports the current choice back as a
 * bool. Start and UpdateList both show any nonzero stored value as Yes, and zero, including the 0
 * returned for a missing key, as No. Hovering nudges the control one unit along z and restores the
 * saved start position on exit.
 */
using UnityEngine;

public class FullScreenList : MonoBehaviour
{
    Vector3 m_startPos;
    
	void Start () 
    {
        m_startPos = transform.localPosition;
        if (PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.fullscreen.ToString()) != 0)
        {
            gameObject.GetComponent<UIPopupList>().selection = "Yes";
        }
        else
            gameObject.GetComponent<UIPopupList>().selection = "No";
	}

    public void UpdateList()
    {
        if (PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.fullscreen.ToString()) != 0)
        {
            gameObject.GetComponent<UIPopupList>().selection = "Yes";
        }
        else
            gameObject.GetComponent<UIPopupList>().selection = "No";
    }

    public bool GetFullScreenSelection()
    {
        // Only the exact text "Yes" counts as true.
        if(gameObject.GetComponent<UIPopupList>().selection == "Yes")
            return true;
        else
            return false;
    }

    private void OnHover(bool hover)
    {
        if(hover)
        {
            transform.localPosition = new Vector3(m_startPos.x, m_startPos.y, m_startPos.z - 1f);
        }
        else
        {
            transform.localPosition = m_startPos;
        }
    }
}
