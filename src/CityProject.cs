/*
 * Drives one project slot widget in a city info box. InitCityProjectSlot binds the slot, adds a
 * project icon, chooses the base box sprite from the slot's state, and adds a connector icon when
 * the slot is the city's priority slot. A click branches on the slot's state. A finished project
 * is inspected. An unfinished project is made the priority slot, refreshed, inspected, and the
 * project list is opened. An empty slot opens the list. Hovering highlights the base box and shows
 * a tooltip for the state; leaving restores the stored box sprite. A slot never initialised is
 * treated as not yet available.
 */
using UnityEngine;

public class CityProject : MonoBehaviour {
	
	// Variables
	private CityProjectSlot m_cityProject;
	private int m_slotNumber;
    public GameObject connectorIconPrefab;
    public GameObject projectIconPrefab;
    public GameObject projectBaseIconPrefab;
    /// <summary>
    /// Set in InitCityProjectSlot to the grandparent, which must carry a CityInfoBox; priority
    /// checks and opening the project list all go through it.
    /// </summary>
    public GameObject cityInfoBoxParent;
    /// <summary>
    /// Stays false until InitCityProjectSlot runs; OnClick and OnHover treat an uninitialised slot
    /// as locked and never touch m_cityProject.
    /// </summary>
    private bool m_isInitiated;
    private bool m_hasProject;
    private string m_addProjectIcon = "littleicon_add";
    private string m_tempProjectIcon = "smiley_neutral";
    private string m_projectBaseHighlight = "box_highlight";
    private string m_projectBaseFinished = "box_finished";
    private string m_projectBaseLowlight = "box_lowlight";
    /// <summary>
    /// Restored on hover exit; uninitialised slots keep this not-active sprite.
    /// </summary>
    private string m_projectBaseCurrentState = "box_notactive";
	private string m_projectRouteIconHighlight = "route_progress_highlight";
	private string m_projectRouteIconLowlight = "route_progress_lowlight";
    private string m_toolTip_NotActive = "You don't currently has enough population for starting this projectslot";
    private string m_toolTip_AddProject = "You can start a new project";
    private string m_toolTip_OnGoingProject = "You are currently researching: ";
    private string m_toolTip_FinishedProject = "This project is finished";
    private string m_toolTip_Queue = "This project is in queue: ";

    // Use this for initialization
    public void InitCityProjectSlot(CityProjectSlot cityProject)
    {
        // cityInfoBoxParent must be set before checkProjectForPriority runs, because that check
        // reads the inspected city through it.
        cityInfoBoxParent = gameObject.transform.parent.transform.parent.gameObject;
        m_cityProject = cityProject;
        m_isInitiated = true;
        initProjectSlot();
        if (checkProjectForPriority())
        {
            createConnectorIcon();
        }
	}
	
	public void AddColliderToCityProject()
	{
		NGUITools.AddWidgetCollider(gameObject);
	}
	
	public int GetCitySlotNumber()
	{
		return m_slotNumber;
	}
	
	public void SetCitySlotNumber(int slotNumber)
	{
		m_slotNumber = slotNumber;
	}

    public void SetInspectState(bool state)
    {
        // The connector icon is only created in InitCityProjectSlot for the priority slot with a
        // project, so the same test guards the lookup of that child.
        if (m_hasProject && checkProjectForPriority())
        {
            if (state)
            {
                 gameObject.GetComponentInChildren<CityProjectConnectorIcon>().ChangeSpriteName(m_projectRouteIconHighlight);
            }
            else
            {
                 gameObject.GetComponentInChildren<CityProjectConnectorIcon>().ChangeSpriteName(m_projectRouteIconLowlight);
            }
        }
    }

    private void initProjectSlot()
    {
        GameObject go = NGUITools.AddChild(gameObject, projectIconPrefab);
        // Empty slot: add icon and highlighted box. Filled slot: the icon keeps the neutral
        // smiley, and the box is finished when isActive is set and lowlight otherwise.
        if (m_cityProject.project == null)
        {
            m_tempProjectIcon = m_addProjectIcon;
            m_projectBaseCurrentState = m_projectBaseHighlight;
        }
        else
        {
            if (m_cityProject.project != null && m_cityProject.isActive)
            {
                m_projectBaseCurrentState = m_projectBaseFinished;
            }
            else
            {
                m_projectBaseCurrentState = m_projectBaseLowlight;
            }
            m_hasProject = true;
        }
        go.GetComponent<GeneralIconScript>().ChangeSpriteName(m_tempProjectIcon);
        go.transform.localPosition = new Vector3(12, -26, 0);
        go.GetComponent<GeneralIconScript>().MakeSpritePixelPerfect();
        projectBaseIconPrefab.GetComponent<GeneralIconScript>().ChangeSpriteName(m_projectBaseCurrentState);
    }

    private void changeOnGoingProject()
    {
        cityInfoBoxParent.GetComponent<CityInfoBox>().OpenCityProjectList(m_cityProject);
    }

    private void addNewProjectToSlot()
    {
        cityInfoBoxParent.GetComponent<CityInfoBox>().OpenCityProjectList(m_cityProject);
    }

    private void setProjectSlotToPrioritySlot()
    {
        cityInfoBoxParent.GetComponent<CityInfoBox>().GetInspectedCity().GetComponent<BuildingCityScript>().m_projectHandler.SetPrioritySlot(m_cityProject);
    }

    /// <summary>
    /// Checks whether this slot is the priority slot of the inspected city's project handler; the
    /// comparison uses ==.
    /// </summary>
    private bool checkProjectForPriority()
    {
        if (m_cityProject == cityInfoBoxParent.GetComponent<CityInfoBox>().GetInspectedCity().GetComponent<BuildingCityScript>().m_projectHandler.GetPrioritySlot())
        {
            return true;
        }
        return false;
    }

    private void createConnectorIcon()
    {
        GameObject go = NGUITools.AddChild(gameObject, connectorIconPrefab);
        go.transform.localPosition = new Vector3(36, -57, 0);
        go.GetComponent<CityProjectConnectorIcon>().MakeSpritePixelPerfect();
        go.GetComponent<CityProjectConnectorIcon>().ChangeSpriteName(m_projectRouteIconLowlight);
    }
	
	void OnClick()
	{		
		Debug.Log("SlotNumber: " + m_slotNumber + " was pressed");
        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
        if (!m_isInitiated)
        {
            Debug.Log("Currently in nonActiveState");
        }
        else
        {
            // OnClick tests isReady for a finished project, while initProjectSlot picks the
            // finished box from isActive.
            if (m_cityProject.project != null && m_cityProject.isReady)
            {
                Debug.Log("Already has a finished project");
                transform.parent.gameObject.GetComponent<CityProjectHandler>().InspectProjectSlot(m_slotNumber, m_cityProject);
            }
            else if (m_cityProject.project != null && !m_cityProject.isReady)
            {
                Debug.Log("Already has a project, do you REALLY want to change it?");
                // The priority is set before UpdateProjectSlots so the refreshed slots already
                // reflect the new priority; only then is the slot inspected and the list opened.
                setProjectSlotToPrioritySlot();
                transform.parent.gameObject.GetComponent<CityProjectHandler>().UpdateProjectSlots();
                transform.parent.gameObject.GetComponent<CityProjectHandler>().InspectProjectSlot(m_slotNumber, m_cityProject);
                changeOnGoingProject();
                
            }
            else
            {
                Debug.Log("No Project, add a project");
                addNewProjectToSlot();
            }
        }
	}

    void OnHover(bool hover)
    {
        if (hover)
        {
            if (!m_isInitiated)
            {
                GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip_NotActive);
            }
            else
            {
                // The temporary highlight is undone on hover exit by restoring
                // m_projectBaseCurrentState.
                projectBaseIconPrefab.GetComponent<GeneralIconScript>().ChangeSpriteName(m_projectBaseHighlight);

                if (m_cityProject.project != null && !m_cityProject.isReady)
                {
                    // An unfinished project is shown as being researched only in the priority
                    // slot; in any other slot it is reported as queued.
                    if (checkProjectForPriority())
                    {
                        GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip_OnGoingProject + m_cityProject.project.name);
                    }
                    else
                    {
                        GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip_Queue + m_cityProject.project.name);
                    }
                }
                else if (m_cityProject.project != null && m_cityProject.isReady)
                {
                    GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip_FinishedProject);
                }
                else
                {
                    GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip_AddProject);
                }
            }
        }
        else
        {
            projectBaseIconPrefab.GetComponent<GeneralIconScript>().ChangeSpriteName(m_projectBaseCurrentState);
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }
}
