using UnityEngine;

/// <summary>
/// Holds the number label of a resource bar and a tooltip describing it. SetCurrentValue updates
/// the text and caches the value. OnHover picks energy or material wording from MyResourceBar's
/// type and appends that cached value.
/// </summary>
public class ResourceBarValueScript : MonoBehaviour
{
    public UILabel CurrentValue;
    public ResourceBar MyResourceBar;

    private int m_powerValue; //the amount of enegry pools you have to spent this turn.
    private string m_tooltip = string.Empty;

    public void SetCurrentValue(int value)
    {
        CurrentValue.text = value.ToString();
        // Cached for either bar type; the tooltip shows whatever value was last set.
        m_powerValue = value;
    }

    private void OnHover(bool hover)
    {
        if (hover)
        {
            if (MyResourceBar.GetMyResourceType().Equals(ResourceBar.ResourceBarType.Energy))
            {
                m_tooltip = "The amount of energy we have for this turn: ";
            }
            else
            {
                m_tooltip = "The amount of material we have in storage: ";
            }
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_tooltip + m_powerValue);
        }
        else
        {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }
}
