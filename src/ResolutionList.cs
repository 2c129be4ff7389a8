using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Popup list of the monitor's supported resolutions.
/// </summary>
public class ResolutionList : MonoBehaviour
{
    /// <summary>
    /// The resolutionlist.
    /// </summary>
    private List<string> resolutionlist;
    /// <summary>
    /// The m_start position input field.
    /// </summary>
    Vector3 m_startPos;

    /// <summary>
    /// The resolutions.
    /// </summary>
    private Resolution[] resolutions;

    /// <summary>
    /// The start method called by Unity at the object's creation.
    /// </summary>
    void Start()
    {
        //saves start position of input field
        m_startPos = transform.localPosition;

        //initilizes the resolution array with the supported resolutions for this monitor
        resolutions = Screen.resolutions;
        //standard List for collecting the resolution items from the array
        resolutionlist = new List<string>();

        //iterates over the array copying the supported resolutions into the list adding the proper string format of the resolution
        foreach (Resolution r in resolutions)
        {
            // Only modes of at least 1280 x 720 are shown. A mode with width 1280 and height 600
            // is skipped.
            if (r.height >=720 && r.width>=1280)
            {
                gameObject.GetComponent<UIPopupList>().items.Add(r.width.ToString() + " x " + r.height.ToString());
                // The current screen size is selected while the list is being built. If it is not
                // in the filtered list, the popup keeps its default selection.
                if (r.height == Screen.height && r.width == Screen.width)
                {
                    //while building the list we check if there is a match with the current resolution and set it as the selection

                    gameObject.GetComponent<UIPopupList>().selection = r.width.ToString() + " x " + r.height.ToString();
            }
            }
            // Every mode is added here, filtered or not, so index i stays aligned with
            // resolutions[i] for the lookup.
            resolutionlist.Add(r.width.ToString() + " x " + r.height.ToString());
        }
	}

    /// <summary>
    /// Updates the list of resolutions.
    /// </summary>
    public void UpdateList()
    {
        //updates the current resolution
        gameObject.GetComponent<UIPopupList>().selection = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.screen_width.ToString()).ToString() + " x " + PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.screen_height.ToString()).ToString();
    }

    /// <summary>
    /// Gets the selected resolution.
    /// </summary>
    /// <param name='width'>
    /// stores the value
    /// </param>
    /// <param name='height'>
    /// stores the value
    /// </param>
    public void GetSelectedResolution(ref int width, ref int height)
    {
        // If the selection matches no entry, width and height keep the values the caller passed
        // in.
        string selection = gameObject.GetComponent<UIPopupList>().selection;
        // iterates over the list looking for the matching string
        for (int i = 0; i < resolutionlist.Count;i++ )
        {
            // The loop does not stop at a match, so if two modes share a size the last one wins.
            if (resolutionlist[i] == selection)
            {
                // when successful return the native value
                width = resolutions[i].width;
                height = resolutions[i].height;
            }
        }        
    }
    
    /// <summary>
    /// The on hover mouse listener
    /// </summary>
    /// <param name='hover'>
    /// mouse enters - true
    /// mouse leaves - false
    /// </param>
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
