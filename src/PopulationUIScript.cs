/*
 * Rebuilds the population bar for the current player's planet. It collects buildings that carry
 * BuildingCityScript, clears its children, spawns a CityPopulation strip per city, and adds a
 * summary label. The order in InitPopulationUI matters, because the totals are summed while the
 * strips are generated and only then passed to the label.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopulationUIScript : MonoBehaviour
{

    /// <summary>
    /// The populationArea prefab.
    /// </summary>
    public GameObject populationArea;

    public GameObject AllPopulationInfo;

     //a list of all cities, is used in this class
    private List<GameObject> m_cityList;

    int m_populationAmount;
    int m_populationGrowth;

    private void Awake()
    {
        m_cityList = new List<GameObject>();
    }

    public void InitPopulationUI()
    {
        buildCityList();
        cleanUp();
        generateCityPopulations();
        GeneratePopulationLabel();
    }

    private void buildCityList()
    {
        // With no current player, the list keeps whatever the previous call collected.
        if (GUI_Manager.GetInstance().GetCurrentPlayer() != null)
        {
            List<GameObject> buildings = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerPlanet().GetComponent<CelestialBody>().GetBuildinglist();

            m_cityList.Clear();

            for (int i = 0; i < buildings.Count; i++)
            {
                if (buildings[i].GetComponent<BuildingCityScript>() != null)
                {
                    m_cityList.Add(buildings[i]);
                }
            }
        }
    }

    

    private void generateCityPopulations()
    {
        m_populationAmount = 0;
        m_populationGrowth = 0;

        for(int i = 0; i < m_cityList.Count; i++)
        {
            GameObject cityPopulation = NGUITools.AddChild(this.gameObject, populationArea);
            // Strips are spaced 76 units apart along x, starting at 0.
            cityPopulation.transform.localPosition = new Vector3(0 + 76 * i, 0, 0);
            cityPopulation.GetComponent<CityPopulation>().SetCityToPopulationSlot(m_cityList[i]);
            cityPopulation.GetComponent<CityPopulation>().InitCityPopulation();
            // For example, cities of 30 and 45 with growth 2 and 3 give totals of 75 and 5.
            m_populationAmount += m_cityList[i].GetComponent<BuildingCityScript>().Population;
            m_populationGrowth += m_cityList[i].GetComponent<BuildingCityScript>().Population_yield_turn;
        }
    }
    private void GeneratePopulationLabel()
    {
        GameObject OverallPopulation = NGUITools.AddChild(this.gameObject, AllPopulationInfo);
        OverallPopulation.transform.localPosition = new Vector3(0, 20, 0);
        OverallPopulation.GetComponent<OverallPopulationInfoScript>().UpdatePopulationAmount(m_populationAmount, m_populationGrowth);
    }

    private void cleanUp()
    {
        foreach(Transform child in this.transform)
        {
            // Destroy takes effect at the end of the frame, so old children linger briefly beside
            // the new ones.
            Destroy(child.gameObject);
        }
    }
}
