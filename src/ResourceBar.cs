/*
 * Draws one resource bar, energy or material according to MyType, as a foreground and a highlight
 * sprite scaled against the background's width. UpdateResourceBar and setValues compute a fill
 * fraction, and updateRecourceBar clamps it, scales both sprites, moves the value label through
 * ResourceBarValuePlacement and stores the fraction. HighlightResourceBar previews a cost on the
 * highlight sprite and starts the foreground pulse. StopHighlight restores the stored width, and
 * the tooltip and value components read this bar's type and current value.
 */
using UnityEngine;

public class ResourceBar : MonoBehaviour
{
    public enum ResourceBarType
    {
        Energy,
        Material
    };

    public ResourceBarType MyType;

    //For the bar visual
    public UISprite Highlight;
    public UISprite Foreground;
    public UISprite Background;
    public ResourceYieldValue ResourceYieldValue; //The amount of energy the player 'recives' pr turn.
    public ResourceBarValueScript ResourceBarValue; //Actual value the player has
    public ResourceBarTooltip ResourceBarTooltip;
    public CommonPlacementScript ResourceBarValuePlacement;

    /// <summary>
    /// Background x scale captured in Awake; both sprites are sized as a fraction of it.
    /// </summary>
    private float maxWidth;
    private float m_currentPlacement;

    private int m_maxValue; //Temp value (Should probably shange with the building node boost and with more planets tiles
    private int m_currentValue; //Player current value

    private void Awake()
    {
        maxWidth = Background.transform.localScale.x;
    }

    public ResourceBarType GetMyResourceType()
    {
        return MyType;
    }

    public void UpdateResourceBar()
    {
        // Energy is measured against the player's energy production, so 30 energy with a
        // production of 60 fills half the bar; material uses the fixed 5000 cap.
        if (MyType.Equals(ResourceBarType.Energy))
        {
            m_maxValue = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEnergyProduction();
            m_currentValue = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEnergy();
            ResourceBarValue.SetCurrentValue(m_currentValue);
        }
        else
        {
            m_maxValue = 5000;
            m_currentValue = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerMaterial();
            ResourceBarValue.SetCurrentValue(m_currentValue);
        }

        // The label already shows the real value. The 1 stays in m_currentValue, so
        // GetCurrentValue and HighlightResourceBar see 1 when the player holds 0.
        if (m_currentValue == 0)
        {
            m_currentValue = 1;
        }
        float current = (float)m_currentValue / m_maxValue;
        updateRecourceBar(current);
    }

    public void HighlightResourceBar(int amount)
    {
        bool hasResources = false;
        // hasResources is decided before the substitution, and any shortfall or exact spend then
        // becomes 1 unit. Example on the material bar: 40 held and a cost of 50 gives -10, so the
        // flag is false, the width is 1/5000, and the clamp raises it to 0.01.
        int temp = m_currentValue - amount;
        if (temp >= 0)
        {
            hasResources = true;
        }
        if (temp <= 0)
        {
            temp = 1;
        }
        float current = (float)temp / m_maxValue;

        //Clamping the current size of the bar.
        if (current <= 0)
        {
            current = 0.01f;
        }
        if (current >= 1)
        {
            current = 1f;
        }
        Highlight.transform.localScale = new Vector3(maxWidth * current, Highlight.transform.localScale.y, Highlight.transform.localScale.z);

        Foreground.GetComponent<ResourceHighlightScript>().StartHighlighting(hasResources);
    }

    public void StopHighlight()
    {
        Foreground.GetComponent<ResourceHighlightScript>().StopHighlighting();
        // Returns the highlight to the last width drawn by updateRecourceBar, discarding the
        // preview.
        Highlight.transform.localScale = new Vector3(maxWidth * m_currentPlacement, Highlight.transform.localScale.y, Highlight.transform.localScale.z);
    }

    public int GetCurrentValue()
    {
        return m_currentValue;
    }

    //Temp function
    public void setValues(int _resourceCur, int _resourceYield)
    {
        // Material divides by 5000 and energy by the yield passed in. m_currentValue is not
        // changed here, so tooltips keep the value from UpdateResourceBar.
        m_maxValue = 5000; //n amount of planets for the yield amount
        if (MyType.Equals(ResourceBarType.Energy))
        {
            m_maxValue = _resourceYield;
        }

        ResourceBarValue.SetCurrentValue(_resourceYield);
        ResourceYieldValue.SetResourceYieldValue(_resourceYield);

        if (_resourceCur == 0)
        {
            _resourceCur = 1;
        }

        float current = (float)_resourceCur / m_maxValue;

        updateRecourceBar(current);
    }

    private void updateRecourceBar(float current)
    {
        //Clamping the current size of the bar.
        if (current <= 0)
        {
            current = 0.01f;
        }
        if (current >= 1)
        {
            current = 1f;
        }

        Foreground.transform.localScale = new Vector3(maxWidth * current, Foreground.transform.localScale.y, Foreground.transform.localScale.z);
        Highlight.transform.localScale = new Vector3(maxWidth * current, Highlight.transform.localScale.y, Highlight.transform.localScale.z);

        // Passes the resulting foreground width, not the fraction, for placing the value label.
        ResourceBarValuePlacement.ExpirementalPlacement(Foreground.transform.localScale.x);

        // Kept so StopHighlight can restore the highlight to this width.
        m_currentPlacement = current;
    }
}
