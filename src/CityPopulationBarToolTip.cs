/*
 * Shows a tooltip with the number of opened project slots while hovered and clears the popup on
 * exit; CityPopulationBar supplies the count through SetOpenedProjectSlotNumberToToolTip.
 */
using UnityEngine;

public class CityPopulationBarToolTip : MonoBehaviour {
	
	// Variables
    private string m_toolTip00 = "This is your population showed in bar form. You currently have ";
    private string m_toolTip01 = " out of 6 project slots opened.";
    /// <summary>
    /// Shown as it is until SetOpenedProjectSlotNumberToToolTip is called; the total of 6 is fixed
    /// text in m_toolTip01.
    /// </summary>
    private int m_openedSlots = 9;
	
	public void SetOpenedProjectSlotNumberToToolTip(int openedSlots) 
    {
        m_openedSlots = openedSlots;
	}

    // Tooltip for bar
    void OnHover(bool hover)
    {
        if (hover)
        {
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip00 + m_openedSlots + m_toolTip01); 
        }
        else
        {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }
}
