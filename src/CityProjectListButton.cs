/*
 * Displays one project choice and assigns it on click. SetProjectToButton must be called before
 * InitCityProjectListButtonContent, because the latter reads the project to fill in name, work
 * cost and icon. A click sets the project on the slot, makes that slot the city's priority, and
 * rebuilds the whole city box.
 */
using UnityEngine;
public class CityProjectListButton : MonoBehaviour 
{
	public GameObject m_projectName;
	public GameObject m_projectInfo;
	public GameObject m_projectCost;
	public GameObject m_projectIcon;

	private ProjectNode m_projectNode;
	private CityProjectSlot m_projectSlot;

	private Vector3 m_startingPos;

	public void InitCityProjectListButtonContent(CityProjectSlot projectSlot)
	{
		m_projectSlot = projectSlot;
		setProjectInformation();
	}

	public void SetProjectToButton(ProjectNode project)
	{
		m_projectNode = project;
	}
	
	public void SetStartingPos(Vector3 startPos)
	{
		m_startingPos = startPos;
	}
	
	public Vector3 GetStartingPos()
	{
		return m_startingPos;
	}
	
	public void ShowListButton(bool state)
	{
		NGUITools.SetActiveSelf(this.gameObject, state);
	}

	void setProjectInformation()
	{
		m_projectName.GetComponent<GenericLabelScript>().SetLabelText(m_projectNode.name);
		m_projectInfo.GetComponent<GenericLabelScript>().SetLabelText("work need: " + m_projectNode.Production_cost_build.ToString());
		
		
		string projectIconName = m_projectNode.icon.ToString();
		
		// An icon that prints as "0" falls back to the neutral smiley sprite.
		if(projectIconName == "0")
			projectIconName = "smiley_neutral";
		
		m_projectIcon.GetComponent<GeneralIconScript>().ChangeSpriteName(projectIconName);
	}

	void OnClick()
	{
		SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
		// Four parents up is the object whose children include the CityInfoBox. The city is
		// fetched here, before the rebuild below destroys that hierarchy.
		GameObject city = this.transform.parent.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponentInChildren<CityInfoBox>().GetInspectedCity();
		m_projectSlot.SetNewProject(m_projectNode, GUI_Manager.GetInstance().GetCurrentPlayer());
		city.GetComponent<BuildingCityScript>().m_projectHandler.SetPrioritySlot(m_projectSlot);
		// This rebuild destroys the current box, and this button with it, so it runs last.
		GUI_Manager.GetInstance().GetCityInfoSystem().InitCityInformationAgain(city);
	}
}
