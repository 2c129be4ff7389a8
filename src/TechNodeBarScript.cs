/*
 * Draws a tech node's research progress by scaling the slider foreground's x to a fraction of the
 * width captured in Awake. SetTechNodeResearchProgress only stores the fraction, and Update
 * reapplies it every frame.
 */
using UnityEngine;

public class TechNodeBarScript : MonoBehaviour
{
    private UISlider techNodeResearchBar;
    private float maxWidth;
    private float currentValue;

    private void Awake()
    {
        techNodeResearchBar = GetComponent<UISlider>();
        maxWidth = techNodeResearchBar.foreground.localScale.x;
    }

    private void Update()
    {
        updateTechNodeProgress(currentValue);
    }

    private void updateTechNodeProgress(float value)
    {
        // Zero becomes 0.0001 so the scale stays non-zero. Other values, including any above 1,
        // are used unclamped, so 0.25 gives a quarter of maxWidth.
        if (value == 0)
        {
            value = 0.0001f;
        }

        techNodeResearchBar.foreground.localScale = new Vector3(maxWidth * value, techNodeResearchBar.foreground.localScale.y, techNodeResearchBar.foreground.localScale.z);
    }

    public void SetTechNodeResearchProgress(float progressValue)
    {
        //This fills the bar with new value
        currentValue = progressValue;
    }
}
