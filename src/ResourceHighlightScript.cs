/*
 * Pulses a sprite's alpha while a resource bar is highlighted, after tinting it with a positive or
 * negative colour. StartHighlighting sets the tint and turns on the pulse that Update runs.
 * StopHighlighting turns the pulse off and restores the colour captured in Start at full alpha.
 */
using UnityEngine;

public class ResourceHighlightScript : MonoBehaviour
{
    public UISprite TargetBackground;

    private Color m_startingColor;
    public Color HighlightColor_POSITIVE;
    public Color HighlightColor_NEGATIVE;
    private bool isHighlighted = false;

    /// <summary>
    /// Pulse direction: true while fading out towards min_alpha, false while fading back in to 1.
    /// </summary>
    private bool m_lower = false;
    private float min_alpha = 0.4f;

    private void Start()
    {
        m_startingColor = TargetBackground.color;
    }

    private void Update()
    {
        if (isHighlighted)
        {
            if (m_lower)
            {
                if (TargetBackground.alpha >= min_alpha)
                {
                    // At 1 unit per second, a fade from 1 down past 0.4 and back takes about 1.2
                    // seconds. One frame's step can carry alpha slightly past either bound before
                    // the direction flips.
                    TargetBackground.alpha -= (1f * Time.deltaTime);
                }
                else
                {
                    m_lower = false;
                }
            }
            else
            {
                if (TargetBackground.alpha < 1f)
                {
                    TargetBackground.alpha += (1f * Time.deltaTime);
                }
                else
                {
                    m_lower = true;
                }
            }
        }
    }

    /**
     * Start Highlighting the resource bar
     * @param boolean true if player has resources else false
     */

    public void StartHighlighting(bool hasResources)
    {
        isHighlighted = true;
        if (hasResources)
        {
            TargetBackground.color = HighlightColor_POSITIVE;
        }
        else
        {
            TargetBackground.color = HighlightColor_NEGATIVE;
        }
    }

    /**
	 * Stop making the resource bar highlight
     */

    public void StopHighlighting()
    {
        isHighlighted = false;
        // m_lower is left as it is, so a later highlight resumes in the same direction.
        TargetBackground.alpha = 1f;
        TargetBackground.color = m_startingColor;
    }
}
