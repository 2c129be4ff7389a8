/*
 * Holds inspector references to the GUI subsystems (codex, building info, pop-ups, tutorials, city
 * info, messages) and returns them through getters. No reference is created or null-checked here.
 */
using UnityEngine;

public class InfoUIScript : MonoBehaviour
{
	public CodexController Codex;

	public BuildingInfoControlsScript m_buildingInfoController;

	public PopUpSystem m_popupSystem;

	public TutorialSystem m_tutorialSystem;

	public CityInfoSystem m_cityInfoSystem;

	public MessageSystem m_messageSystem;

	public CodexController GetCodexController()
	{
		return Codex;
	}

	public BuildingInfoControlsScript GetBuildingController()
	{
		return m_buildingInfoController;
	}


	public PopUpSystem GetPopUpSystem()
	{
		return m_popupSystem;
	}

	public TutorialSystem GetTutorialSystem()
	{
		return m_tutorialSystem;
	}

	public CityInfoSystem GetCitiesInfoSystem()
	{
		return m_cityInfoSystem;
	}

	public MessageSystem GetMessageSystem()
	{
		return m_messageSystem;
	}

}
