/*
 * Shows a hover tooltip with the linked bar's current value, worded for energy or material by that
 * bar's type, and clears the popup on exit or click.
 */
using UnityEngine;

public class ResourceBarTooltip : MonoBehaviour
{
    public ResourceBar MyResourceBar;
    private string m_tooltip = string.Empty;

    private void OnClick()
    {
        GUI_Manager.GetInstance().GetPopSystem().CleanUp();
    }

    private void OnHover(bool hover)
    {
        if (hover)
        {
            if (MyResourceBar.GetMyResourceType().Equals(ResourceBar.ResourceBarType.Energy))
            {
                m_tooltip = "The amount of energy we have left: ";
            }
            else
            {
                m_tooltip = "The amount of material we have left: ";
            }

            // Read at hover time, so it reflects the last UpdateResourceBar, including the 1
            // stored when the player held 0.
            int currentValue = MyResourceBar.GetCurrentValue();

            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_tooltip + currentValue);
        }
        else
        {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }
}
