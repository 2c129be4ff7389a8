using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

/// <summary>
/// The build menu: a BuildingButtonScript button for each building the current player can build, grouped by
/// category in the order resources, weapons, defences, intelligence. The first button of a group carries the
/// group's header; each button asks this script for the index of its group's last button.
/// </summary>
public class BuildUIScript : MonoBehaviour {

	public GameObject BuildingButton;
	public GameObject BuildingButtonGrid;

	private GameObject m_buttonGrid;
	private List<GameObject> m_buildingButtons = new List<GameObject>();

	// Index of the last button of each group; -1 for an empty group.
	private int m_resourceBuildings = -1;
	private int m_weaponBuildings = -1;
	private int m_defenceBuildings = -1;
	private int m_intelligenceBuildings = -1;

	// used for scripts that is attached to bass game object
	public BuildUIScript GetBuildUI(){
		return gameObject.GetComponent<BuildUIScript>();
	}

	/// <summary>
	/// Rebuilds the buttons for the current player, from the buildings his technologies have enabled.
	/// </summary>
	public void InitBuildingMenu(){
		if(m_buttonGrid != null){
			Destroy(m_buttonGrid);
		}
		m_buildingButtons.Clear();

		List<BuildingValueNode> buildings = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetBuildingList();
		m_buttonGrid = NGUITools.AddChild(gameObject, BuildingButtonGrid);

		m_resourceBuildings = createCategoryButtons(buildings, BuildingCategory.RESOURCE);
		m_weaponBuildings = createCategoryButtons(buildings, BuildingCategory.WEAPON);
		m_defenceBuildings = createCategoryButtons(buildings, BuildingCategory.DEFENCE);
		m_intelligenceBuildings = createCategoryButtons(buildings, BuildingCategory.INTELLIGENCE);

		// Arrange the buttons only after all of them have been added to the grid.
		m_buttonGrid.GetComponent<UIGrid>().repositionNow = true;
		m_buttonGrid.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Fades or brightens every button after the player's resources changed.
	/// </summary>
	public void UpdateBuildingButtons(){
		for (int i = 0; i < m_buildingButtons.Count; i++) {
			m_buildingButtons[i].GetComponent<BuildingButtonScript>().checkResources();
		}
	}

	public int GetRecourceBuildingAmount(){
		return m_resourceBuildings;
	}

	public int GetWeaponBuildingsAmount(){
		return m_weaponBuildings;
	}

	public int GetDefenceBuildingsAmount(){
		return m_defenceBuildings;
	}

	public int GetIntelligeceBuildinsAmount(){
		return m_intelligenceBuildings;
	}

	/// <summary>
	/// Adds a button for each enabled building of the category. The button reads its building at its Start, so
	/// everything it needs is set here first.
	/// </summary>
	/// <returns>The index of the category's last button, -1 if it has none.</returns>
	private int createCategoryButtons(List<BuildingValueNode> buildings, BuildingCategory category){
		int categoryNro = -1;
		for (int i = 0; i < buildings.Count; i++) {
			if(buildings[i].isEnabled && buildings[i].ID.GetCategoryFromFileID() == category){
				categoryNro++;
				GameObject newButton = NGUITools.AddChild(m_buttonGrid, BuildingButton);
				BuildingButtonScript buttonScript = newButton.GetComponent<BuildingButtonScript>();
				buttonScript.SetBuildingNodeToButton(buildings[i]);
				buttonScript.SetBuildUIRef(gameObject);
				buttonScript.SetBuildingCategoryNro(categoryNro);
				m_buildingButtons.Add(newButton);
			}
		}
		return categoryNro;
	}
}
