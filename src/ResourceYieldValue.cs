/*
 * Builds one resource bar's yield label and hover tooltip from the current player's planet, using
 * the energy or material production list according to MyResourceBar's type. SetResourceYieldValue
 * sorts entries into positive and non-positive and writes a colour-tagged line for each. It then
 * subtracts the costs from the given yield and stores the text for OnHover.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ResourceYieldValue : MonoBehaviour
{
    public ResourceBar MyResourceBar;
    private UILabel energyYieldValue;
    private int m_yieldValue; //energy yield for the turn.

    private List<ValueHolder> m_resourceProductionList = new List<ValueHolder>();
    private string m_resourceProductionString = string.Empty;

    private void Awake()
    {
        energyYieldValue = GetComponent<UILabel>();
    }

    public void SetResourceYieldValue(int value)
    {
        // Lower-case resource name used in the tooltip's closing line.
        string resourceType = string.Empty;

        m_yieldValue = value;
        m_resourceProductionList.Clear();

        if (MyResourceBar.GetMyResourceType().Equals(ResourceBar.ResourceBarType.Energy))
        {
            resourceType = "energy";
            m_resourceProductionList = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerPlanet().GetComponent<CelestialBody>().GetEnergyProductionList();
        }
        else
        {
            resourceType = "material";
            m_resourceProductionList = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerPlanet().GetComponent<CelestialBody>().GetMaterialProductionList();
        }

        List<ValueHolder> positive = new List<ValueHolder>();
        List<ValueHolder> negative = new List<ValueHolder>();

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < m_resourceProductionList.Count; i++)
        {
            // Entries of zero go to negative: they get a red line and leave the total unchanged.
            if (m_resourceProductionList[i].value > 0)
            {
                positive.Add(m_resourceProductionList[i]);
            }
            else
            {
                negative.Add(m_resourceProductionList[i]);
            }
        }

        //Add building values in the tooltip
        for (int i = 0; i < positive.Count; i++)
        {
            // Only the first positive line omits the trailing "s" after the name.
            if (i == 0)
            {
                sb.Append("[00FF00]" + positive[i].name + " : " + positive[i].value + "[-]\n");
            }
            else
            {
                sb.Append("[00FF00]" + positive[i].name + "s : " + positive[i].value + "[-]\n");
            }
        }

        if (negative.Count > 0)
        {
            for (int i = 0; i < negative.Count; i++)
            {
                // Adds each negative entry to the yield passed in: 60 with entries -10 and -5
                // gives 45, labelled "+45 / t". Positive entries are listed but not added.
                m_yieldValue -= -negative[i].value;
                sb.Append("[FF0000]" + negative[i].name + "s : " + negative[i].value + "[-]\n");
            }
        }

        sb.Append("-------------\n");
        sb.Append("Your " + resourceType + " production per turn: " + m_yieldValue);
        m_resourceProductionString = sb.ToString();

        energyYieldValue.text = "+" + m_yieldValue.ToString() + " / t";
    }

    private void OnHover(bool hover)
    {
        if (hover)
        {
            // Empty until SetResourceYieldValue has run.
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_resourceProductionString);
        }
        else
        {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }
}
