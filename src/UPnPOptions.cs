/*
 * Shows the stored network_upnp setting as a Yes/No popup: any nonzero value shows Yes, and the 0
 * returned for a missing key shows No. GetUPnPSelection reports the choice, which
 * NetworkOptionsSettings stores as 1 or 0. Hovering nudges the control one unit along z and
 * restores its start position on exit.
 */
using UnityEngine;

public class UPnPOptions : MonoBehaviour
{
    Vector3 m_startPos;

    // Use this for initialization
    void Start()
    {
        m_startPos = transform.localPosition;
        if (PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.network_upnp.ToString()) != 0)
        {
            gameObject.GetComponent<UIPopupList>().selection = "Yes";
        }
        else
            gameObject.GetComponent<UIPopupList>().selection = "No";
    }

    public void UpdateList()
    {
        if (PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.network_upnp.ToString()) != 0)
        {
            gameObject.GetComponent<UIPopupList>().selection = "Yes";
        }
        else
            gameObject.GetComponent<UIPopupList>().selection = "No";
    }

    public bool GetUPnPSelection()
    {
        if (gameObject.GetComponent<UIPopupList>().selection == "Yes")
            return true;
        else
            return false;
    }

    private void OnHover(bool hover)
    {
        if (hover)
        {
            transform.localPosition = new Vector3(m_startPos.x, m_startPos.y, m_startPos.z - 1f);
        }
        else
        {
            transform.localPosition = m_startPos;
        }
    }
}
