/*
 * Drives one entry of the build menu. Before Start runs, the entry must be given a building node,
 * a reference to the build UI and its index within its category. Start then loads the building's
 * costs and yields from the current player's data, fills in the labels and icons, and picks a top,
 * middle, bottom or single background from the entry's position in its category. It then fades or
 * restores the button according to affordability and the building limit. Hovering shows the
 * tooltip and highlights the costs on the energy and material bars. A left click asks the solar
 * system to create the building and hands it to the view manager for placement.
 */
using UnityEngine;
using Interplanetary;

public class BuildingButtonScript : MonoBehaviour {

    /// <summary>
    /// Must be set through SetBuildingNodeToButton before Start, because InitBuildingButtonSpecs
    /// reads its name and ID without a null check.
    /// </summary>
    private BuildingValueNode m_buttonBuildingNode;
    public UISprite background;
    public UISprite buildingIcon;
    public UISprite materialIcon;
    public UISprite energyIcon;
    public UISprite chooseIcon;

    public GameObject m_buildingName;
    public GameObject m_materialCost;
    public GameObject m_powerCost;
    public GameObject m_myYield;
    public GameObject m_categoryText;
    public GameObject m_buildText;
    public GameObject m_perUseText;
    private GameObject m_BuildUIRef;

    /// <summary>
    /// Only a default; InitBuildingButtonSpecs overwrites it with the type derived from the
    /// building ID.
    /// </summary>
    private BuildingType m_buildingType = BuildingType.INTELLIGENCE;
    private string m_toolTip = string.Empty;

    private string buildingName = string.Empty;
    private string buildingIconName = string.Empty;
    private string buildingID = string.Empty;

    private int buildingPowerCost;
    private int buildingMaterialCost;
    private int buildingPowerYield;
    private int buildingMaterialYield;
    private int buildingIntelligenceYield;
    private int buildingCounterIntYield;
    /// <summary>
    /// Passed to HasReachedBuildingTypeLimit in checkResources, so reaching it greys the button out
    /// even when the player can afford the building.
    /// </summary>
    private int buildingUniqueLimit;

    /// <summary>
    /// Position of this button inside its category. 0 marks the first entry, which gets the top
    /// sprite, the category header and the build text. checkBuildingBGName compares it with the
    /// BuildUIScript amount getters, and equality marks the last entry.
    /// </summary>
    private int myCategoryNro;

    /// <summary>
    /// Alpha applied to every sprite and label when the building can't be built.
    /// </summary>
    private float m_buttonFade = 0.25f;

    /// <summary>
    /// Sprite names for the top, middle, bottom and single-entry backgrounds that
    /// checkBuildingBGName chooses between.
    /// </summary>
    private string m_startBG = "buildbox_top";
    private string m_betweenBG = "buildbox_middle";
    private string m_endBG = "buildbox_bottom";
    private string m_singleBG = "buildbox_single";

    private string m_energyIcon = "icon_energy";
    private string m_materialIcon = "icon_material";
    private string m_intelligenceIcon = "intel_icon";
    private string m_counterIntIcon = "CounterIntel_icon";

    public void SetBuildingNodeToButton(BuildingValueNode building){
        m_buttonBuildingNode = building;
    }

    /// <summary>
    /// Must be called before Start, because checkBuildingBGName reads BuildUIScript from this
    /// object on every path.
    /// </summary>
    public void SetBuildUIRef(GameObject buildUIObject){
        m_BuildUIRef = buildUIObject;
    }
    
    public void SetBuildingCategoryNro(int number){
        myCategoryNro = number;
    }

	// Use this for initialization
	void Start () {
		// Init must run first, because setBuildingButtonSpecs and checkResources read the fields
		// it fills.
		InitBuildingButtonSpecs();
        setBuildingButtonSpecs();
        checkResources();
	}	
	

    private void InitBuildingButtonSpecs(){
        buildingName = m_buttonBuildingNode.name;
        buildingIconName = m_buttonBuildingNode.ID;
        buildingID = m_buttonBuildingNode.ID;
        m_buildingType = buildingID.GetTypeFromFileID();
        // Every value is read through the same manager, player and data handler chain, once per
        // field, all keyed by the building ID.
        buildingPowerCost = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetBuildingValues(buildingID).Power_cost_build;
        buildingPowerYield = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetBuildingValues(buildingID).Power_yield_turn;
        buildingMaterialCost = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetBuildingValues(buildingID).Material_cost_build;
        buildingMaterialYield = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetBuildingValues(buildingID).Material_yield_turn;
        buildingIntelligenceYield = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetBuildingValues(buildingID).Intel_yield_turn;
        buildingCounterIntYield = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetBuildingValues(buildingID).Counterintel_yield_turn;
        buildingUniqueLimit = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetBuildingValues(buildingID).Unique_buildings;
        m_toolTip = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetBuildingValues(buildingID).tooltip;
        // The first entry gets the top sprite, is moved up and shows the category header. Passing
        // true makes checkBuildingBGName replace the top sprite only when the entry is the single
        // one in its category.
        if(myCategoryNro == 0){
            gameObject.GetComponentInChildren<BuildingButtonBackGroundScript>().changeButtonBackGround(m_startBG);
            gameObject.GetComponentInChildren<BuildingButtonBackGroundScript>().MoveUp();
            CheckMyCategory();
            checkBuildingBGName(true);
        }
        else{
            // Later entries hide the build text. Passing false makes checkBuildingBGName apply the
            // computed sprite and hide the category header.
            m_buildText.SetActive(false);
            checkBuildingBGName(false);
        }
    }

    /// <summary>
    /// Public so the enabled state can be refreshed after Start, for example after resources
    /// change.
    /// </summary>
    public void checkResources(){
        PlayerData player = GUI_Manager.GetInstance().GetCurrentPlayer();
        bool disabler = false;
        // A reached type limit disables the button regardless of resources.
        if(player.GetPlayerPlanet().GetComponent<CelestialBody>().HasReachedBuildingTypeLimit( m_buildingType, buildingUniqueLimit) ){
            disabler = true;
        }

        // The button is enabled only when energy and material both cover the build costs and the
        // limit isn't reached.
        if(player.CheckPlayerEnergy(buildingPowerCost) && player.CheckPlayerMaterial(buildingMaterialCost) && !disabler){
            background.alpha = 1.0f;
            // Copies the background colour, including the alpha just set, into the UIButton's
            // default and hover colours, so its tinting keeps the same fade.
            gameObject.GetComponent<UIButton>().defaultColor = background.color;
            gameObject.GetComponent<UIButton>().hover = background.color;
            buildingIcon.alpha = 1.0f;
            materialIcon.alpha = 1.0f;
            energyIcon.alpha = 1.0f;
            chooseIcon.alpha = 1.0f;
            m_buildingName.GetComponent<UILabel>().alpha = 1.0f;
            m_materialCost.GetComponent<UILabel>().alpha = 1.0f;
            m_powerCost.GetComponent<UILabel>().alpha = 1.0f;
            m_myYield.GetComponent<UILabel>().alpha = 1.0f;
            m_categoryText.GetComponent<UILabel>().alpha = 1.0f;
            m_buildText.GetComponent<UILabel>().alpha = 1.0f;
            m_perUseText.GetComponent<UILabel>().alpha = 1.0f;
            // Disabling the BoxCollider in the faded branch stops NGUI from sending hover and
            // click events to the button.
            gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        else{
            background.alpha = m_buttonFade;
            gameObject.GetComponent<UIButton>().defaultColor = background.color;
            gameObject.GetComponent<UIButton>().hover = background.color;
            buildingIcon.alpha = m_buttonFade;
            materialIcon.alpha = m_buttonFade;
            energyIcon.alpha = m_buttonFade;
            chooseIcon.alpha = m_buttonFade;
            m_buildingName.GetComponent<UILabel>().alpha = m_buttonFade;
            m_materialCost.GetComponent<UILabel>().alpha = m_buttonFade;
            m_powerCost.GetComponent<UILabel>().alpha = m_buttonFade;
            m_myYield.GetComponent<UILabel>().alpha = m_buttonFade;
            m_categoryText.GetComponent<UILabel>().alpha = m_buttonFade;
            m_buildText.GetComponent<UILabel>().alpha = m_buttonFade;
            m_perUseText.GetComponent<UILabel>().alpha = m_buttonFade;
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }

    private void setBuildingButtonSpecs() {
        m_buildingName.GetComponent<GenericLabelScript>().SetLabelText(buildingName);
        buildingIcon.GetComponent<GeneralIconScript>().ChangeSpriteName(buildingIconName);
        // Costs are negated so SetValue prints them with a minus sign. A material cost of 20 shows
        // as -20.
        m_materialCost.GetComponent<BuildingButtonValueScript>().SetValue(-buildingMaterialCost);
        m_powerCost.GetComponent<BuildingButtonValueScript>().SetValue(-buildingPowerCost);
        // Only the first non-zero yield is shown, in the order material, power, intelligence,
        // counter-intelligence. A building yielding 3 material and 2 power shows +3 with the
        // material icon.
        if(buildingMaterialYield != 0) {
            m_myYield.GetComponent<BuildingButtonValueScript>().SetValue(buildingMaterialYield);
            chooseIcon.GetComponent<GeneralIconScript>().ChangeSpriteName(m_materialIcon);
        }
        else if(buildingPowerYield != 0) {
            m_myYield.GetComponent<BuildingButtonValueScript>().SetValue(buildingPowerYield);
            chooseIcon.GetComponent<GeneralIconScript>().ChangeSpriteName(m_energyIcon);
        }
        else if (buildingIntelligenceYield != 0 ) {
            m_myYield.GetComponent<BuildingButtonValueScript>().SetValue(buildingIntelligenceYield);
			chooseIcon.GetComponent<GeneralIconScript>().ChangeSpriteName(m_intelligenceIcon);
        }
        else if(buildingCounterIntYield != 0) {
            m_myYield.GetComponent<BuildingButtonValueScript>().SetValue(buildingCounterIntYield);
            chooseIcon.GetComponent<GeneralIconScript>().ChangeSpriteName(m_counterIntIcon);  
        }
        else {
			// With no yield, defence and weapon buildings get the energy icon, and any other
			// category keeps the icon's current sprite.
			if(buildingID.GetCategoryFromFileID() == BuildingCategory.DEFENCE) {
				chooseIcon.GetComponent<GeneralIconScript>().ChangeSpriteName(m_energyIcon);
			}
			else if(buildingID.GetCategoryFromFileID() == BuildingCategory.WEAPON) {
				chooseIcon.GetComponent<GeneralIconScript>().ChangeSpriteName(m_energyIcon);
			}
            // For buildings with no yield, the yield slot shows the negated per-use power cost
            // with a "/use" suffix. A use cost of 5 shows as -5 /use.
            m_perUseText.GetComponent<UILabel>().text = "/use";
            m_myYield.GetComponent<BuildingButtonValueScript>().SetValue(-GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetBuildingValues(buildingID).Power_cost_use);
        }
        // Renames the GameObject to the building's display name.
        gameObject.name = buildingName;
    }

    private void checkBuildingBGName(bool _firstBuilding) {

        BuildingCategory myCategory = buildingID.GetCategoryFromFileID();
        string myNewBG = string.Empty;

        if(myCategory == BuildingCategory.RESOURCE) {
            // With a category amount of 3, index 3 gets the bottom sprite and index 1 the middle
            // one. An amount of 0 with index 0 gets the single sprite. The same logic repeats for
            // each category below.
            if(myCategoryNro == m_BuildUIRef.GetComponent<BuildUIScript>().GetRecourceBuildingAmount()) {
                myNewBG = m_endBG;
                if(m_BuildUIRef.GetComponent<BuildUIScript>().GetRecourceBuildingAmount() == 0) {
                    myNewBG = m_singleBG;
                }
            }
            else {
                myNewBG = m_betweenBG;
            }
        }
        else if(myCategory == BuildingCategory.WEAPON) {
            if(myCategoryNro == m_BuildUIRef.GetComponent<BuildUIScript>().GetWeaponBuildingsAmount()) {
                myNewBG = m_endBG;
                if(m_BuildUIRef.GetComponent<BuildUIScript>().GetWeaponBuildingsAmount() == 0) {
                    myNewBG = m_singleBG;
                }
            }
            else {
                myNewBG = m_betweenBG;
            }
        }
        else if(myCategory == BuildingCategory.DEFENCE) {
            if(myCategoryNro == m_BuildUIRef.GetComponent<BuildUIScript>().GetDefenceBuildingsAmount()) {
                myNewBG = m_endBG;
                if(m_BuildUIRef.GetComponent<BuildUIScript>().GetDefenceBuildingsAmount() == 0) {
                    myNewBG = m_singleBG;
                }
            }
            else {
                myNewBG = m_betweenBG;
            }
        }
        else if(myCategory == BuildingCategory.INTELLIGENCE) {
            if(myCategoryNro == m_BuildUIRef.GetComponent<BuildUIScript>().GetIntelligeceBuildinsAmount()) {
                myNewBG = m_endBG;
                if(m_BuildUIRef.GetComponent<BuildUIScript>().GetIntelligeceBuildinsAmount() == 0) {
                    myNewBG = m_singleBG;
                }
            }
            else {
                myNewBG = m_betweenBG;
            }
        }
        // The first entry keeps the top sprite set in Init unless it is the only one, so only the
        // single sprite overrides it.
        if(_firstBuilding) {
            if(myNewBG.Equals(m_singleBG)) {
                background.spriteName = myNewBG;
            }
        }
        else {
            background.spriteName = myNewBG;
            // Resizes the widget to the new sprite's native size, since the middle and bottom
            // sprites replace whatever size the prefab had.
            background.MakePixelPerfect();
            m_categoryText.SetActive(false);
        }
    }

    /// <summary>
    /// Writes the header text for the first entry of a category; categories other than these four
    /// leave the label unchanged.
    /// </summary>
    private void CheckMyCategory() {
        BuildingCategory myCategory = buildingID.GetCategoryFromFileID();
        if(myCategory == BuildingCategory.RESOURCE) {
            m_categoryText.GetComponent<GenericLabelScript>().SetLabelText("RESOURCES");
        }
        else if(myCategory == BuildingCategory.WEAPON) {
            m_categoryText.GetComponent<GenericLabelScript>().SetLabelText("WEAPONS");
        }
        else if(myCategory == BuildingCategory.DEFENCE) {
            m_categoryText.GetComponent<GenericLabelScript>().SetLabelText("DEFENSES");
        }
        else if(myCategory == BuildingCategory.INTELLIGENCE) {
            m_categoryText.GetComponent<GenericLabelScript>().SetLabelText("INTELLIGENCE");
        }
    }
	
    #region UICONTROLLS

    /// <summary>
    /// NGUI hover message: shows the tooltip and marks the build costs on both resource bars, then
    /// clears all three when the pointer leaves.
    /// </summary>
    void OnHover( bool hover) {
        if(hover) {
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger( m_toolTip );
            GUI_Manager.GetInstance().GetRecourceSystem().GetEnergyRecourceBar().HighlightResourceBar(buildingPowerCost);
            GUI_Manager.GetInstance().GetRecourceSystem().GetMaterialRecourceBar().HighlightResourceBar(buildingMaterialCost);
        }
        else {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
            GUI_Manager.GetInstance().GetRecourceSystem().GetEnergyRecourceBar().StopHighlight();
            GUI_Manager.GetInstance().GetRecourceSystem().GetMaterialRecourceBar().StopHighlight();
        }
    }

    void OnClick(){
        // In NGUI, touch ID -1 is the left mouse button, so other buttons and touches are ignored.
        if(UICamera.currentTouchID == -1 ) 
        {
            BuildingType type = m_buildingType;

            PlayerData currentPlayer= GUI_Manager.GetInstance().GetCurrentPlayer();
            
            GUI_Manager.GetInstance().RightClickUICleanUp();

            // Affordability is checked again at click time because resources may have changed
            // since checkResources last ran.
            if (currentPlayer.CheckPlayerEnergy(buildingPowerCost) && currentPlayer.CheckPlayerMaterial(buildingMaterialCost))
            {
                SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
                
                // Creates a building of the type derived in Init for the current player, then
                // refreshes the resource display and passes the new object on for placement.
                GameObject building = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().CreateBuilding(type, currentPlayer);
                GUI_Manager.GetInstance().GetRecourceSystem().UpdateRecourceUI();
                
                GameManager.GetCurrentGameManager.CurrentViewManager.SetCurrentPlacementBuilding(building);
            }
            else
            {
                // When resources fall short, an error message is shown and the insufficient-energy
                // prompt sound plays.
                GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.errormessage, "not enough resources");
                SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.prompt_insfenergy);
            }
        }
    }
    #endregion
 
}
