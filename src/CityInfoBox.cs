/*
 * Fills a city info panel from the inspected city's components and owns the pop-up project list.
 * SetCityToBox has to be called before InitCityInfoBox, which reads the city's project handler
 * first (slot list, priority slot, count of enabled slots). It then writes name, population,
 * production, science and morale into child widgets, and hands the slot list and current project
 * to the project widgets. OpenCityProjectList replaces any open list with a new one for a given
 * slot. A right click on the box makes the parent CityInfoSystem clear the city info.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityInfoBox : MonoBehaviour {
	
	// Variables
	private GameObject m_InspectedCity;
    private List<CityProjectSlot> m_cityProjectList;
	/// <summary>
	/// Not assigned anywhere in this class, so it keeps the default 0 and only morale of 0 or below
	/// shows the sad icon.
	/// </summary>
	private int m_moraleSad;
    private int m_openedProjectSlots;
    private bool m_hasActiveProject;
    private CityProjectSlot m_hasOnGoingProject;
	private string m_moraleHappyIcon = "smiley_happy";
	private string m_moraleNeutralIcon = "smiley_neutral";
	private string m_moraleSadIcon = "smiley_sad";
	/// <summary>
	/// With the sad threshold at 0, morale 10 or more is happy and 1 to 9 is neutral; for example
	/// morale 5 shows the neutral icon.
	/// </summary>
	private int m_moraleHappy = 10;
	public GameObject projectListPrefab;
	
	// ------ Functions -------
	
	public void SetCityToBox(GameObject city)
	{
		m_InspectedCity = city;
	}
	
	public GameObject GetInspectedCity()
	{
		return m_InspectedCity;
	}
	
	public CityProjectBar GetCityProjectBar()
	{
		CityProjectBar cityProjectBar = gameObject.GetComponentInChildren<CityProjectBar>();
		return cityProjectBar;
	}
	
	public CityInfoText GetCityProjectInfoTextBox()
	{
	    CityInfoText cityProjectInfo = gameObject.GetComponentInChildren<CityInfoText>();
		return cityProjectInfo;	
	}
	
	public CityProjectInfo GetCityProjectInfoText()
	{
		CityProjectInfo projectInfoText = gameObject.GetComponentInChildren<CityProjectInfo>();
		return projectInfoText;
	}
	
	/// <summary>
	/// Old lists are removed before the new one is added, so each call leaves one new list child
	/// placed at local (-130, -200, 0).
	/// </summary>
	public void OpenCityProjectList(CityProjectSlot projectSlot)
	{
		RemoveCityProjectList();
		GameObject go = NGUITools.AddChild(gameObject, projectListPrefab);
		go.GetComponent<CityProjectList>().InitCityProjectList(projectSlot);
		go.transform.localPosition = new Vector3(-130, -200, 0);
	}
	
	/// <summary>
	/// Destroy only takes effect at the end of the frame, so the children being looped over are not
	/// removed while the loop runs.
	/// </summary>
	public void RemoveCityProjectList()
	{
		foreach(Transform child in transform)
		{
			if(child.gameObject.GetComponent<CityProjectList>())
			{
				Destroy(child.gameObject);
			}
		}
	}
	
	/// <summary>
	/// getProjectList must run first: setInformation reads m_openedProjectSlots and setProjectInfo
	/// reads m_cityProjectList and m_hasOnGoingProject, all of which it fills.
	/// </summary>
	public void InitCityInfoBox()
	{
        m_cityProjectList = new List<CityProjectSlot>();
        getProjectList();
		setInformation();
        setProjectInfo();
		
		NGUITools.AddWidgetCollider(gameObject);
		
		// Keeps the collider's x and y centre but moves its z centre to 0.
		gameObject.GetComponent<BoxCollider>().center = new Vector3(gameObject.GetComponent<BoxCollider>().center.x,gameObject.GetComponent<BoxCollider>().center.y,0);
	}
	
	private void setInformation()
	{
		gameObject.GetComponentInChildren<Cityname>().SetCityName(m_InspectedCity.GetComponent<BaseBuilding>().name);
		// The name was already set on the line above, so for an unnamed building this second call
		// replaces the empty label with a fixed default name.
		if (m_InspectedCity.GetComponent<BaseBuilding>().name == string.Empty)
		{
			gameObject.GetComponentInChildren<Cityname>().SetCityName("Sasumon City");
		}
		gameObject.GetComponentInChildren<CityPopulationAmount>().SetPopulationAmount(m_InspectedCity.GetComponent<BaseBuilding>().Population.ToString());
		gameObject.GetComponentInChildren<CityPopulationBar>().InitPopulationBar(m_InspectedCity);
        gameObject.GetComponentInChildren<CityPopulationBar>().SetToolTipAmount(m_openedProjectSlots);
        gameObject.GetComponentInChildren<CityWorkAmount>().SetCityWorkAmount(m_InspectedCity.GetComponent<BuildingCityScript>().Production.ToString());
        gameObject.GetComponentInChildren<CityScienceAmount>().SetScienceAmount(m_InspectedCity.GetComponent<BaseBuilding>().Base_science.ToString());
		// This first sets the project label to the city's GameObject name; setProjectInfo, which
		// runs afterwards, overwrites it in both of its branches.
		gameObject.GetComponentInChildren<CityProjectInfo>().SetProjectInfo(m_InspectedCity.name);
        // Higher thresholds are checked first, so a value meeting both tests would take the happy
        // branch.
        if (m_InspectedCity.GetComponent<BaseBuilding>().Base_morale >= m_moraleHappy)
        {
            gameObject.GetComponentInChildren<CityMoraleIcon>().ChangeSpriteName(m_moraleHappyIcon, "Good");
        }
        else if (m_InspectedCity.GetComponent<BaseBuilding>().Base_morale <= m_moraleSad)
        {
            gameObject.GetComponentInChildren<CityMoraleIcon>().ChangeSpriteName(m_moraleSadIcon, "Bad");
        }
        else
        {
            gameObject.GetComponentInChildren<CityMoraleIcon>().ChangeSpriteName(m_moraleNeutralIcon, "Neutral");
        }
	}

    private void getProjectList()
    {
        m_cityProjectList.Clear();
        // The field now refers to the handler's own slot list object, so any later change to the
        // handler's slots shows up in it.
        m_cityProjectList = m_InspectedCity.GetComponent<BuildingCityScript>().m_projectHandler.m_projectSlots;
        // The returned slot's project is read without a null check, so GetPrioritySlot has to
        // return a slot object; whether its project is null decides m_hasActiveProject.
        m_hasOnGoingProject = m_InspectedCity.GetComponent<BuildingCityScript>().m_projectHandler.GetPrioritySlot();
        m_openedProjectSlots = 0;
        if (m_hasOnGoingProject.project != null ) {
            m_hasActiveProject = true;
        }

        if (m_hasOnGoingProject.project == null)
        {
            m_hasActiveProject = false;
        }

        // Counts enabled slots only; for example three enabled slots out of six gives 3, which
        // setInformation passes on to the population bar tooltip.
        for (int i = 0; i < m_cityProjectList.Count; i++)
        {
            if (m_cityProjectList[i].isEnabled)
            {
                m_openedProjectSlots++;
            }
        }
    }

    private void setProjectInfo()
    {
        gameObject.GetComponentInChildren<CityProjectHandler>().SetCityToProjectHandler(m_cityProjectList);
        if (m_hasActiveProject)
        {
            // Only reached when the priority slot has a project, so project.name can be read and
            // the progress bar can start from that slot.
            gameObject.GetComponentInChildren<CityProjectInfo>().SetProjectInfo(m_hasOnGoingProject.project.name);
            GetCityProjectInfoTextBox().SetProjectInfoText("Has ongoing project");
            GetCityProjectBar().InitProjectBar(m_hasOnGoingProject);
        }
        else
        {
            GetCityProjectInfoTextBox().SetProjectInfoText("No ongoing project");
            gameObject.GetComponentInChildren<CityProjectInfo>().SetProjectInfo("You don't currently have a active project");
        }
    }
	
	void OnClick()
	{
		// In NGUI a touch ID of -2 is the right mouse button, so left clicks on the box do nothing
		// here.
		if(UICamera.currentTouchID == -2)
		{
            SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
			transform.parent.GetComponent<CityInfoSystem>().CleanCityInfo();	
		}	
	}
}
