/*
 * Formats the total population label and sends its tooltip text.
 */
using UnityEngine;

public class OverallPopulationInfoScript : MonoBehaviour
{
    public UILabel MyTextLabel;

    public void UpdatePopulationAmount(int populatioAmount, int populationGrowth)
    {
        // Totals of 120 and 5 give "120M ( + 5M / t )".
        MyTextLabel.text = populatioAmount + "M ( + " + populationGrowth + "M / t )";
    }

    public void InitToolTip()
    {
        GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger("Our total populaton and its growth.");
    }
}
