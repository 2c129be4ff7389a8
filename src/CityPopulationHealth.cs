using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A city's population shown as six slots on its world icon, in place of the health bar other buildings have.
/// Driven by an NGUI UIPanel on the same GameObject, like BuildingHealth.
/// </summary>
public class CityPopulationHealth : MonoBehaviour {

	public GameObject populationSlot;

	private GameObject m_city;
	private List<GameObject> m_populationSlots = new List<GameObject>();
	private int slotAmount = 6;

	public void Setvisibility(float amount){
		this.gameObject.GetComponent<UIPanel> ().alpha = amount;
	}

	public void SetPopulationHealthActive(bool state){
		this.gameObject.SetActive (state);
	}

	/// <summary>
	/// Must be called before InitCityPopulation, which reads the city.
	/// </summary>
	public void SetCityToPopulationSlot(GameObject city){
		m_city = city;
	}

	public void InitCityPopulation(){
		for (int i = 0; i < slotAmount; i++) {
			GameObject populationSlotGO = NGUITools.AddChild(this.gameObject, populationSlot);
			populationSlotGO.transform.localPosition = new Vector3(0 + 10 * i, 1, 0);
			populationSlotGO.transform.localScale = new Vector3(6, 13, 1);
			m_populationSlots.Add(populationSlotGO);
		}
		UpdateCityPopulation();
	}

	/// <summary>
	/// Lights a slot for each sixth of the maximum population the city is above, as the population bar does.
	/// </summary>
	public void UpdateCityPopulation(){
		int populationCurrent = m_city.GetComponent<BaseBuilding>().Population;
		int populationMax = m_city.GetComponent<BaseBuilding>().Population_Max;
		for (int i = 0; i < m_populationSlots.Count; i++) {
			bool isLit = populationCurrent > (populationMax/slotAmount)*(1+i);
			m_populationSlots[i].GetComponent<PopulationSlotIcon>().SetCityPopulationSlotState(isLit);
		}
	}
}
