/*
 * Shows a fixed tooltip string while the pointer hovers over this object and clears the popup when
 * the pointer leaves.
 */
using UnityEngine;

public class TechNodePlusScript : MonoBehaviour
{
    private string m_toolTip = "This is a tooltip for technodeboxes";

    private void OnHover(bool hover)
    {
        if (hover)
        {
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip);
        }
        else
        {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }
}
