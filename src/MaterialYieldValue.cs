/*
 * Builds the material yield label and its hover tooltip from the current player's planet
 * production list. SetMaterialYieldValue splits the list into positive and non-positive entries
 * and writes a colour-tagged line for each. It subtracts the costs from the given yield and stores
 * the finished text, which OnHover shows.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MaterialYieldValue : MonoBehaviour
{
    private UILabel materialYieldValue;
    private int m_yieldValue; //material yield for the turn.

    private List<ValueHolder> m_materialProductionList = new List<ValueHolder>();
    private string m_materialProductionString = string.Empty;

    private void Awake()
    {
        materialYieldValue = GetComponent<UILabel>();
    }

    public void SetMaterialYieldValue(int value)
    {
        m_yieldValue = value;

        m_materialProductionList.Clear();
        m_materialProductionList = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerPlanet().GetComponent<CelestialBody>().GetMaterialProductionList();

        List<ValueHolder> positive = new List<ValueHolder>();
        List<ValueHolder> negative = new List<ValueHolder>();

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < m_materialProductionList.Count; i++)
        {
            // Zero-valued entries land in negative, so they get a red line but leave the total
            // unchanged.
            if (m_materialProductionList[i].value > 0)
            {
                positive.Add(m_materialProductionList[i]);
            }
            else
            {
                negative.Add(m_materialProductionList[i]);
            }
        }

        //Add building values in the tooltip
        for (int i = 0; i < positive.Count; i++)
        {
            // Only the first positive line has no "s" after the name; later positive lines and
            // every negative line get one.
            if (i == 0)
            {
                sb.Append("[00FF00]" + positive[i].name + " : " + positive[i].value + "[-]\n");
            }
            else
            {
                sb.Append("[00FF00]" + positive[i].name + "s : " + positive[i].value + "[-]\n");
            }
        }

        for (int i = 0; i < negative.Count; i++)
        {
            // Subtracting the negated value adds the negative entry: a yield of 100 with entries
            // -30 and -20 ends at 50. Positive entries are listed but not added, because the
            // passed value is the base.
            m_yieldValue -= -negative[i].value;
            sb.Append("[FF0000]" + negative[i].name + "s : " + negative[i].value + "[-]\n");
        }

        sb.Append("-------------\n");
        sb.Append("Your total material yield per turn: " + m_yieldValue);
        m_materialProductionString = sb.ToString();

        // With that total of 50 the label reads "Material   ( +50 / t )".
        materialYieldValue.text = "Material" + "   " + "( +" + m_yieldValue.ToString() + " / t )";
    }

    private void OnHover(bool hover)
    {
        if (hover)
        {
            // Shows the text built by the last SetMaterialYieldValue; before any call it is empty.
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_materialProductionString);
        }
        else
        {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }
}
