/*
 * Fills a list with one button per project in the current player's project list. Each button is
 * tied to the project slot being edited.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityProjectList : MonoBehaviour 
{
	public GameObject CityprojectButtonPrefab;
	public GameObject buttonListParent;

	List<ProjectNode> m_projectList;
	List<GameObject> m_projectButtonList;

	private GameObject m_city;
	private CityProjectSlot m_projectSlot;

	/// <summary>
	/// checkList must run before createList, because it loads the projects that createList
	/// iterates.
	/// </summary>
	public void InitCityProjectList(CityProjectSlot projectSlot)
	{
		m_projectSlot = projectSlot;
		checkList();
		createList();

	}

	void checkList()
	{
		if(m_projectList == null)
		{
			m_projectList = new List<ProjectNode>();
		}

		if(m_projectButtonList == null)
		{
			m_projectButtonList = new List<GameObject>();
		}
		
		m_projectList.Clear ();
		m_projectButtonList.Clear ();

		// This replaces the list just cleared with the list held by the player's data handler.
		m_projectList = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetProjectList();
	}

	void createList()
	{
		for(int i = 0; i < m_projectList.Count; i++)
		{
			// Each button's freshly created local position is recorded as its starting position
			// before its content is set.
			GameObject projectButton = NGUITools.AddChild(buttonListParent, CityprojectButtonPrefab);
			projectButton.GetComponent<CityProjectListButton>().SetStartingPos(projectButton.transform.localPosition);
			projectButton.GetComponent<CityProjectListButton>().SetProjectToButton(m_projectList[i]);
			projectButton.GetComponent<CityProjectListButton>().InitCityProjectListButtonContent(m_projectSlot);

			m_projectButtonList.Add(projectButton);
		}
	}


}
