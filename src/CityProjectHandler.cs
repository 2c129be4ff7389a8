/*
 * Builds and refreshes the row of six project slot widgets for the city being inspected.
 * SetCityToProjectHandler stores the city's slot list and creates the widgets. UpdateProjectSlots
 * destroys the old widgets and builds new ones. InspectProjectSlot highlights one slot and pushes
 * that slot's project into the bar and text widgets of the CityInfoBox on the parent object.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityProjectHandler : MonoBehaviour 
{
	public GameObject CityProjectSlotPrefab;
	/// <summary>
	/// Number of widgets always created. The city's slot list must hold at least this many entries,
	/// because each index is read.
	/// </summary>
	private int m_projectSlotAmount = 6;
	private List<CityProjectSlot> m_inspectedCityProjectList;
	private List<GameObject> m_projectSlotList;

	public void SetCityToProjectHandler(List<CityProjectSlot> cityProject)
	{
		if (m_inspectedCityProjectList == null) 
		{
			m_inspectedCityProjectList = new List<CityProjectSlot>();
		}
	
		m_inspectedCityProjectList = cityProject;
		createProjectSlots();
	}

	/// <summary>
	/// Only the widget whose index equals slotNumber is marked inspected, and every other widget is
	/// cleared. If slotNumber is out of range, all widgets are cleared and the parent's bar and
	/// texts are left untouched.
	/// </summary>
	public void InspectProjectSlot(int slotNumber, CityProjectSlot cityProject)
	{
		for(int i = 0; i < m_projectSlotList.Count; i++)
		{
			if(i == slotNumber)
			{
				m_projectSlotList[i].GetComponent<CityProject>().SetInspectState(true);
				// These calls require the parent object to carry a CityInfoBox.
				transform.parent.gameObject.GetComponent<CityInfoBox>().GetCityProjectBar().InitProjectBar(cityProject);
				transform.parent.gameObject.GetComponent<CityInfoBox>().GetCityProjectInfoText().SetProjectInfo(cityProject.project.name);
				transform.parent.gameObject.GetComponent<CityInfoBox>().GetCityProjectInfoTextBox().SetProjectInfoText("Temporary Textthingy, should contain projectinformation etc.");
			}
			else
			{
				m_projectSlotList[i].GetComponent<CityProject>().SetInspectState(false);
			}
		}
	}

	public void UpdateProjectSlots()
	{
		removeOldProjectSlots();
		createProjectSlots();
	}
	
	private void createProjectSlots()
	{
		if (m_projectSlotList == null) 
		{
			m_projectSlotList = new List<GameObject>();
		}
		
		// Only the references are dropped here. The widget objects themselves are destroyed only
		// by removeOldProjectSlots.
		m_projectSlotList.Clear();
		
		for (int i = 0; i < m_projectSlotAmount; i++) 
		{
			GameObject projectSlot = NGUITools.AddChild(this.gameObject, CityProjectSlotPrefab);
			
			// Slots are spaced 60 units apart starting at -30. Slot 0 sits at -30 and slot 5 at
			// 270, while y and z keep the prefab's values.
			projectSlot.transform.localPosition = new Vector3(-30+(60*i), 
			                                                  projectSlot.transform.localPosition.y, 
			                                                  projectSlot.transform.localPosition.z);
			
			projectSlot.GetComponent<CityProject>().SetCitySlotNumber(i);
			projectSlot.GetComponent<CityProject>().AddColliderToCityProject();
			// This produces names CityProjectSlot00 through CityProjectSlot05.
			projectSlot.name = "CityProjectSlot0"+i;
			m_projectSlotList.Add(projectSlot);

			// Disabled slots still get a widget, number and collider, but no project content.
			if(checkIfSlotIsEnabled(i))
			{
				projectSlot.GetComponent<CityProject>().InitCityProjectSlot(m_inspectedCityProjectList[i]);
			}
		}
	}

	private bool checkIfSlotIsEnabled(int slotNumber)
	{
		return m_inspectedCityProjectList[slotNumber].isEnabled;
	}

	private void removeOldProjectSlots()
	{
		foreach(Transform child in transform) 
		{
			// Only children carrying CityProject are destroyed, so other children of this object
			// survive a refresh.
			if(child.GetComponent<CityProject>())
			{
				Destroy(child.gameObject);
			}
		}
	}
}
