using UnityEngine;

/// <summary>
/// Info box for one selected building; InitBuildingInformation must run before the upgrade or
/// description methods, since they read the building and codex it stores.
/// </summary>
public class BuildingInfoBox : MonoBehaviour {
	
	// UI elements
	public UILabel BuildingName;
	public UILabel BuildingInformation;
	public UISprite BuildingSubImage;
	public GameObject BuildingValuesPrefab;
	public BuildingUpgradeSlot[] UpgradeSlots;
	private GameObject m_currentUpgradeMenu;
	public GameObject UpgradeMenuPrefab;
	private int m_currentUpgradeMenuID = 0;
	private BaseBuilding m_selectedBuilding;
	private GameObject m_buildingObject;
	private CodexEntry m_buildingCodex;
	// icons
	private string m_energyIcon = "icon_energy";
	private string m_materialIcon = "icon_material";
	private string m_intelligenceIcon = "intel_icon";
	private string m_counterIntIcon = "CounterIntel_icon";
	
	// offset values
	private float m_infoFromLeftX = -155f;

	// Fills the building info with the correct information
	public void InitBuildingInformation(GameObject building){		
		// lets get our selectedBuilding class into this one
		m_selectedBuilding = building.GetComponent<BaseBuilding>();
		// lets get the gameobject into this class too
		m_buildingObject = building;
		// set the buildings name
		BuildingName.text = m_selectedBuilding.name;
		// fill the information underwards
		buildBuildingValues();
		// updated the upgrade menu to fit to the current upgrade menu
		updateUpgradeSlots();
	}

	// fills the core infos: (info, consumption, production, defense)
	private void buildBuildingValues(){
		// get our codex entry
		m_buildingCodex = GUI_Manager.GetInstance().GetCodex().GetCodexBuildingFromList(m_selectedBuilding.ID);
		// we will need the localizationManager here
		LocalisationManager locMngr = GameManager.GetCurrentGameManager.GetCurrentLocalisationManager();
		// static strings to keep the look of the game
		string dotToValue = ": ";
		// Per-turn suffix appended after each numeric value, so a yield of 12 reads as ": 12" plus
		// a space and the localised per-turn text.
		string turnEnd = " " + locMngr.GetString(Localisation.Text.ui_general_per_turn);
		string pieceEnd = " " + locMngr.GetString(Localisation.Text.ui_general_per_piece);

		// add the building description text
		if(!string.IsNullOrEmpty(m_buildingCodex.CodexShort)){
			// The codex short text wins; the building tooltip is used only when it is null or
			// empty.
			BuildingInformation.text = m_buildingCodex.CodexShort;
		}else{
			BuildingInformation.text = m_selectedBuilding.Tooltip;
		}		

		// add a subline with the buildings hitpoints
		string hitpoints = locMngr.GetString(Localisation.Text.ui_general_hp) + ": " + m_selectedBuilding.Hitpoints;
		// Each value line is a new prefab child stacked downward in 25-unit steps: 135.5, 110.5,
		// 85.5, 60.5.
		GameObject hitpointsObject = NGUITools.AddChild(gameObject,BuildingValuesPrefab);
		hitpointsObject.GetComponentInChildren<UILabel>().text = hitpoints;
		hitpointsObject.transform.localPosition = new Vector3(m_infoFromLeftX,135.5f,0f);
		
		// add a subline with the buildings visibility
		string visibility = locMngr.GetString(Localisation.Text.ui_general_stealth_rating) + ": " + m_selectedBuilding.Visibility;
		GameObject visibilityObject = NGUITools.AddChild(gameObject,BuildingValuesPrefab);
		visibilityObject.GetComponentInChildren<UILabel>().text = visibility;
		visibilityObject.transform.localPosition = new Vector3(m_infoFromLeftX,110.5f,0f);
		
		string productionString = string.Empty;
		int productionValue = 0;
		
		// info about production
		// show the information for energy buildings
		if(m_selectedBuilding.Energy_yield_turn > 0){
			productionValue = m_selectedBuilding.Energy_yield_turn;
			productionString = locMngr.GetString(Localisation.Text.ui_general_energy_production) + dotToValue + productionValue + turnEnd;
		}else if(m_selectedBuilding.Material_yield_turn > 0){
			productionValue = m_selectedBuilding.Material_yield_turn;
			productionString = locMngr.GetString(Localisation.Text.ui_general_material_production) + dotToValue + productionValue + turnEnd;
		}else if(m_selectedBuilding.Intel_yield_turn > 0){
			productionValue = m_selectedBuilding.Intel_yield_turn;
			productionString = locMngr.GetString(Localisation.Text.ui_general_intelligence_generation) + dotToValue + productionValue + turnEnd;
		}else if(m_selectedBuilding.Counterintel_yield_turn > 0){
			productionValue = m_selectedBuilding.Counterintel_yield_turn;
			productionString = locMngr.GetString(Localisation.Text.ui_general_counterintel_generation) + dotToValue + productionValue + turnEnd;
		}else if(m_buildingObject.GetComponent<BuildingDefenceSystemScript>()){
			// The interception probability is cast to int, which truncates, so 0.75 would show as
			// 0.
			productionValue = (int)m_buildingObject.GetComponent<BuildingDefenceSystemScript>().m_interceptionProbability;
			productionString = locMngr.GetString(Localisation.Text.ui_general_success_rate) + dotToValue +productionValue + " %";
		}else if(m_buildingObject.GetComponent<BuildingWeaponSystemScript>()){
			// Weapon damage lines are fixed text, not localised; a weapon type not listed here
			// leaves the string empty and no line is added.
			Interplanetary.BuildingType tmpType = m_buildingObject.GetComponent<BuildingWeaponSystemScript>().BuildingType;
			string prodItn = string.Empty;
			
			if(tmpType.Equals(Interplanetary.BuildingType.WEAPON_RAILGUN)){
				prodItn = "Damage (Buildings): 300 /piece";
			}else if(tmpType.Equals(Interplanetary.BuildingType.WEAPON_LASER)){
				prodItn = "Damage (Buildings): 190 ";
			}else if(tmpType.Equals(Interplanetary.BuildingType.WEAPON_MISSILE)){
				prodItn = "Damage (Buildings): 190 ";
			}else if(tmpType.Equals(Interplanetary.BuildingType.WEAPON_SUPER_LASER)){
				prodItn = "Damage (Buildings): 700 ";
			}else if(tmpType.Equals(Interplanetary.BuildingType.WEAPON_SUPER_RAILGUN)){
				prodItn = "Damage (Buildings): 350 /piece";
			}
			productionString = prodItn;
		}
		
		// The production line is skipped when no branch filled it, leaving a gap at 85.5 rather
		// than moving the consumption line up.
		if(!string.IsNullOrEmpty(productionString)){
			GameObject intelligenceObject = NGUITools.AddChild(gameObject,BuildingValuesPrefab);
			intelligenceObject.GetComponentInChildren<UILabel>().text = productionString;
			intelligenceObject.transform.localPosition = new Vector3(m_infoFromLeftX,85.5f,0f);
		}
		
		string consumptionString = string.Empty;
		int comsumptionValue = 0;
		
		// info about consumption
		if(m_selectedBuilding.Material_cost_turn > 0){
			comsumptionValue = m_selectedBuilding.Material_cost_turn;
			consumptionString = locMngr.GetString(Localisation.Text.ui_general_material_consumption) + dotToValue + comsumptionValue + turnEnd;
		}else if(m_selectedBuilding.Material_extract_type1_turn > 0){
			comsumptionValue = m_selectedBuilding.Material_extract_type1_turn;
			consumptionString = locMngr.GetString(Localisation.Text.ui_general_material_raw_comsuption) + dotToValue + comsumptionValue + turnEnd;
		}else if(m_selectedBuilding.Energy_cost_turn > 0){
			comsumptionValue = m_selectedBuilding.Energy_cost_turn;
			consumptionString = locMngr.GetString(Localisation.Text.ui_general_energy_consumption) + dotToValue + comsumptionValue + turnEnd;
		}else if(m_buildingObject.GetComponent<BuildingDefenceSystemScript>()){
			Interplanetary.BuildingType tmpType = m_buildingObject.GetComponent<BuildingDefenceSystemScript>().BuildingType;
			string consItn = string.Empty;

			if(tmpType.Equals(Interplanetary.BuildingType.DEFENCE_FORCE_FIELD)){
				consItn = "Missile, Railgun";
			}else if(tmpType.Equals(Interplanetary.BuildingType.DEFENCE_KINETIC)){
				consItn = "Laser, Railgun";
			}
			
			// A defence type other than the two listed still adds the line, with nothing after the
			// separator.
			consumptionString = locMngr.GetString(Localisation.Text.ui_general_defends_against) + dotToValue + consItn;
		}else if(m_buildingObject.GetComponent<BuildingWeaponSystemScript>()){
			Interplanetary.BuildingType tmpType = m_buildingObject.GetComponent<BuildingWeaponSystemScript>().BuildingType;
			string consItn = string.Empty;
			
			if(tmpType.Equals(Interplanetary.BuildingType.WEAPON_RAILGUN)){
				consItn = "Damage (Population): 200 /piece";
			}else if(tmpType.Equals(Interplanetary.BuildingType.WEAPON_LASER)){
				consItn = "Damage (Population): 240 ";
			}else if(tmpType.Equals(Interplanetary.BuildingType.WEAPON_MISSILE)){
				consItn = "Damage (Population): 240 ";
			}else if(tmpType.Equals(Interplanetary.BuildingType.WEAPON_SUPER_LASER)){
				consItn = "Damage (Population): 450 ";
			}else if(tmpType.Equals(Interplanetary.BuildingType.WEAPON_SUPER_RAILGUN)){
				consItn = "Damage (Population): 600 /piece";
			}
			consumptionString = consItn;
		}
		
		if(!string.IsNullOrEmpty(consumptionString)){
			GameObject consumptionObject = NGUITools.AddChild(gameObject,BuildingValuesPrefab);
			consumptionObject.GetComponentInChildren<UILabel>().text = consumptionString;
			consumptionObject.transform.localPosition = new Vector3(m_infoFromLeftX,60.5f,0f);
		}
	}

	/// <summary>
	/// Every slot is always hidden here; no path in this file activates a slot again.
	/// </summary>
	private void updateUpgradeSlots(){
		// disable all upgrade slots
		for(int i=0;i<UpgradeSlots.Length;i++){
			UpgradeSlots[i].DisableUpgradeSlot();
		}
	}

	public void ShowUpgradeDescription(string description, bool state){
		if(state){
			BuildingInformation.text = description;
		}else{
			// Restores the codex short text even when the tooltip fallback was shown at init, so
			// an empty codex entry leaves the text blank after hovering.
			BuildingInformation.text = m_buildingCodex.CodexShort;
		}
	}

	public BaseBuilding GetSelectedBuilding(){
		return m_selectedBuilding;
	}

	/// <summary>
	/// Clicking the slot that already has an open menu toggles it closed.
	/// </summary>
	public void OpenUpgradeSlot(int slotID){
		// if the building upgrade is open for this slotID, close it
		if(m_currentUpgradeMenu != null && slotID == m_currentUpgradeMenuID){
			destroyUpgradeMenu();
			return;
		}
		// if another upgrade menu is open, close it
		if(slotID != m_currentUpgradeMenuID){
			destroyUpgradeMenu();
		}

		m_currentUpgradeMenu = NGUITools.AddChild(gameObject,UpgradeMenuPrefab);
		m_currentUpgradeMenu.transform.localPosition = new Vector3(-430f,0f,-0.5f);
		// pass the information of this script, this gameobject and the currently selected upgrade slot
		m_currentUpgradeMenu.GetComponent<UpgradeMenu>().InitUpgradeMenu(this,gameObject,slotID,m_selectedBuilding);
		// remember the current ID slot for closing and others
		m_currentUpgradeMenuID = slotID;
	}

	public void CloseCurrentUpgradeMenu(){
		if(m_currentUpgradeMenu != null){
			destroyUpgradeMenu();
		}
	}

	// it will be called from the UpgradeMenu to update the selection of upgrades
	public void UpdateUpgradeSelection(Interplanetary.UpgradeNode selectedUpgrade){
		// the upgrade slot will get a reference of the selected upgrade and it will set the image up
		UpgradeSlots[m_currentUpgradeMenuID].InitUpgradeSlot(selectedUpgrade);
		GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Upgrade selected");
		// than the upgrade menu will be deleted
		destroyUpgradeMenu();
	}

	public void RefreshUpgradeMenu(){
		updateUpgradeSlots();
		// Reopens on the remembered slot; since that slot already has a menu, OpenUpgradeSlot
		// closes it and returns instead of rebuilding.
		OpenUpgradeSlot(m_currentUpgradeMenuID);
	}

	// clean up extensions
	private void destroyUpgradeMenu(){
		// Clears the highlight first and then stores it as the resting alpha, so a later hover-out
		// does not bring the old highlight back.
		UpgradeSlots[m_currentUpgradeMenuID].setHighlightAlpha(0f);
		UpgradeSlots[m_currentUpgradeMenuID].RefreshHighlightAlpha();
		// normal destroy
		GUI_Manager.GetInstance().DestroyGUIElement(m_currentUpgradeMenu);
		m_currentUpgradeMenu = null;
		// Resets to 0, so after any close the next OpenUpgradeSlot treats slot 0 as current.
		m_currentUpgradeMenuID = 0;
		GUI_Manager.GetInstance().GetRecourceSystem().GetEnergyRecourceBar().StopHighlight();
		GUI_Manager.GetInstance().GetRecourceSystem().GetMaterialRecourceBar().StopHighlight();
	}
	
	// Keep the box inside the screen
	void Update(){
		Vector3 pos = transform.localPosition;
		float posX = pos.x;
		float posY = pos.y;
		// y
		if(posY > -280f){
			posY = -280f;
		}
		if(posY < -885f){
			posY = -885f;
		}
		// x
		if(posX < 200f){
			posX = 200f;
		}
		if(posX > GUI_Manager.GetInstance().GetStandardResolution().x-200f){
			posX = GUI_Manager.GetInstance().GetStandardResolution().x-200f;
		}
		transform.localPosition = new Vector3(posX,posY,pos.z);
	}
}
