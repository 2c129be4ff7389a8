/*
 * Fills a popup with four quality names and converts between the popup text and a preset level
 * from 0 to 3. UpdateList turns the stored quality_setting into a name, and GetPresetSetting turns
 * the current name back into a number. Hover nudges the control along z.
 */
using UnityEngine;

public class GraphicsPresetList : MonoBehaviour
{
    Vector3 m_startPos;

    private string _quality0 = "Low";
    private string _quality1 = "Medium";
    private string _quality2 = "High";
    private string _quality3 = "Ultra";

    void Start()
    {

        m_startPos = transform.localPosition;

        // The order of the items matches the level numbers; these adds run on every Start, on top
        // of any items the popup already holds.
        gameObject.GetComponent<UIPopupList>().items.Add(_quality0);
        gameObject.GetComponent<UIPopupList>().items.Add(_quality1);
        gameObject.GetComponent<UIPopupList>().items.Add(_quality2);
        gameObject.GetComponent<UIPopupList>().items.Add(_quality3);


        UpdateList();
    }

    public int GetPresetSetting()
    {
        int presetLvl = 0;
        string selection = gameObject.GetComponent<UIPopupList>().selection;
        if (selection.Equals(_quality0))
        {
            presetLvl = 0;
        }
        else if (selection.Equals(_quality1))
        {
            presetLvl = 1;
        }
        else if (selection.Equals(_quality2))
        {
            presetLvl = 2;
        }
        else if (selection.Equals(_quality3))
        {
            presetLvl = 3;
        }

        // Text matching no name, including an empty selection, falls through to level 0.
        return presetLvl;
    }

    public void UpdateList()
    {        
        float f = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.quality_setting.ToString());
        string sel = string.Empty;

        if (f == 0)
        {
            sel = _quality0;
        }
        else if (f == 1)
        {
            sel = _quality1;
        }
        else if (f == 2)
        {
            sel = _quality2;
        }
        else if (f == 3)
        {
            sel = _quality3;
        }

        // A stored value other than exactly 0, 1, 2 or 3 leaves sel empty. For example, 2 selects
        // "High", which GetPresetSetting maps back to 2.
        gameObject.GetComponent<UIPopupList>().selection = sel;
    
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
