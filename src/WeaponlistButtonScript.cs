/*
 * Runs one weapon list button, which must be bound to a weapon building through
 * SetWeaponObjectToButton before Start. Start copies the weapon's name, type, energy cost,
 * targeting state and power from the building, then fills the labels, status color, icon and
 * tooltip, and fades the button if energy is short. A left click on a powered weapon charges its
 * energy once and starts targeting. A right click refunds a paid weapon that is targeting and then
 * aborts. Hover highlights the trajectory and previews the costs.
 */
using UnityEngine;

public class WeaponlistButtonScript : MonoBehaviour {

    public UISprite BackgroundSprite;
    public UISprite WeaponIconSprite;
    public UISprite EnergyIconSprite;
    public UISprite WeaponStatusIconSprite;

    public UILabel WeapontypeLabel;
    public UILabel WeaponCostLabel;

    Interplanetary.BuildingType weaponType;

    /// <summary>
    /// Start and most handlers read components from this object, so it must be set before Start
    /// runs.
    /// </summary>
    GameObject weaponObject;
    
    int weaponActivationEnergyCost;
    int weaponActivationMaterialCost;
    int weaponListNumber;
    /// <summary>
    /// True while the weapon is targeted; re-read from the building in initWeaponSpecs,
    /// UpdateWeaponButtonState and OnClick.
    /// </summary>
    bool weaponState;

    Vector3 m_startingPosition;

    /// <summary>
    /// Captured once in Start and not refreshed in this class, so later clicks, hover and status
    /// colors use that value.
    /// </summary>
    bool m_isPowered;

    /// <summary>
    /// Alpha applied to the button parts when the player lacks the activation energy.
    /// </summary>
    float fadeAmount = 0.5f;

    /// <summary>
    /// Status colors: ready (powered and not targeted), targeted, and not in a power grid.
    /// </summary>
    Color m_color_ready = new Color(45.0f / 255.0f, 60.0f / 255.0f, 95.0f / 255.0f, 0.6f);
    Color m_color_targeted = new Color(110.0f / 255.0f, 180.0f / 255.0f, 35.0f / 255.0f, 0.6f);
    Color m_color_notInPGrid = new Color(190.0f / 255.0f, 60.0f / 255.0f, 0.0f / 255.0f, 0.6f);

    string m_toolTip = string.Empty;
    string m_toolTip_NotInGrid = "Weapon is not connected to a powergrid and cannot be targeted";
    string m_toolTip_Targeted = "Weapon is already targeted, you can retarget the weapon by clicking it again";

    string weaponName = string.Empty;

    string railgunIcon = "attack_railgun";
    string missileIcon = "attack_missile";
    string laserIcon = "attack_laser";
    string solarLaserIcon = "attack_solaser";
    string asteroidIcon = "attack_asteroid";
    string greygooIcon = "attack_goo";

    void Start() {
        // Must run first, because the labels and branches below read the values it copies from the
        // building.
        initWeaponSpecs();
        WeapontypeLabel.text = weaponName + ": #" + weaponListNumber;
        WeaponCostLabel.text = "Cost: " + weaponActivationEnergyCost;
        
        // The three checks run in order, so a targeted weapon always ends with the targeted color;
        // for example, an unpowered, targeted weapon is set to not-in-grid and then to targeted.
        if (m_isPowered && !weaponState) {
            WeaponStatusIconSprite.color = m_color_ready;
        }
        if (!m_isPowered) {
            WeaponStatusIconSprite.color = m_color_notInPGrid;
        }
        if (weaponState) {
            WeaponStatusIconSprite.color = m_color_targeted;
        }
        // Each weapon type picks its icon and tooltip and renames this object after the weapon.
        // The three super types drop the serial from the label, and the super railgun also raises
        // its label by 11 units.
        if (weaponType == Interplanetary.BuildingType.WEAPON_RAILGUN) {
            WeaponIconSprite.spriteName = railgunIcon;
            m_toolTip = "Basic Interplanetary Weapon. Click to set firing trajectory.";
            gameObject.name = weaponName;
        } else if (weaponType == Interplanetary.BuildingType.WEAPON_MISSILE) {
            WeaponIconSprite.spriteName = missileIcon;
            m_toolTip = "Homing Interplanetary Weapon. Click to start firing trajectory.";
            gameObject.name = weaponName;
        } else if (weaponType == Interplanetary.BuildingType.WEAPON_LASER) {
            WeaponIconSprite.spriteName = laserIcon;
            m_toolTip = "Accurate Interplanetary Weapon. Click to set firing trajectory.";
            gameObject.name = weaponName;
        } else if (weaponType == Interplanetary.BuildingType.WEAPON_SUPER_LASER) {
            WeaponIconSprite.spriteName = solarLaserIcon;
            m_toolTip = "Powerful and accurate Interplanetary Weapon. Click to set firing trajectory.";
            gameObject.name = weaponName;
            WeapontypeLabel.text = weaponName;
        } else if (weaponType == Interplanetary.BuildingType.WEAPON_SUPER_MISSILE) {
            WeaponIconSprite.spriteName = greygooIcon;
            m_toolTip = "Accurate Interplanetary Weapon. Click to set firing trajectory.";
            gameObject.name = weaponName;
            WeapontypeLabel.text = weaponName;
        } else if (weaponType == Interplanetary.BuildingType.WEAPON_SUPER_RAILGUN) {
            WeaponIconSprite.spriteName = asteroidIcon;
            m_toolTip = "Powerful asteroid Weapon. Click to set firing trajectory.";
            gameObject.name = weaponName;
            WeapontypeLabel.text = weaponName;
            Vector3 currentPos = WeapontypeLabel.transform.localPosition;
            WeapontypeLabel.transform.localPosition = new Vector3(currentPos.x, currentPos.y + 11f, currentPos.z);
        }
        // Fades the button now if the player lacks the activation energy.
        CheckWeaponResources();
    }

    public void SetWeaponObjectToButton(GameObject weapon) {
        weaponObject = weapon;
    }

    public void SetWeaponListNumber(int serialNumber) {
        weaponListNumber = serialNumber;
    }

    public Interplanetary.BuildingType GetWeaponType() {
        return weaponType;
    }
    
    public void SetWeaponlistButtonStartingPos(Vector3 startingPos) {
        m_startingPosition = startingPos;
    }

    public Vector3 GetweaponlistButtonStartingPos() {
        return m_startingPosition;
    }

    public int getweaponBuildOrder() {
        return weaponListNumber;
    }

    /// <summary>
    /// Re-reads only the targeting flag and reapplies the status colors in the same order as Start;
    /// the power state stays as it was captured in Start.
    /// </summary>
    public void UpdateWeaponButtonState() {
        weaponState = weaponObject.GetComponent<BuildingWeaponSystemScript>().GetTargeting();

        if (m_isPowered && !weaponState) {
            WeaponStatusIconSprite.color = m_color_ready;
        }
        if (!m_isPowered) {
            WeaponStatusIconSprite.color = m_color_notInPGrid;
        }
        if (weaponState) {
            WeaponStatusIconSprite.color = m_color_targeted;
        }
    }

    /// <summary>
    /// Requires BaseBuilding and BuildingWeaponSystemScript on weaponObject; only the energy cost
    /// is read here, so the cost label and the affordability check consider energy alone.
    /// </summary>
    private void initWeaponSpecs() {
        weaponName = weaponObject.GetComponent<BaseBuilding>().name;
        weaponType = weaponObject.GetComponent<BaseBuilding>().BuildingType;
        weaponActivationEnergyCost = weaponObject.GetComponent<BuildingWeaponSystemScript>().Energy_cost_use;
        weaponState = weaponObject.GetComponent<BuildingWeaponSystemScript>().GetTargeting();
        m_isPowered = weaponObject.GetComponent<BaseBuilding>().IsBuildingPowered();
    }

    /// <summary>
    /// With enough energy, restores full opacity but keeps the status icon at 0.6. Otherwise it
    /// fades every part to fadeAmount, unless the weapon is already paid, in which case the button
    /// is left unchanged.
    /// </summary>
    public void CheckWeaponResources() {
        if (checkRecources()) {
            BackgroundSprite.alpha = 1.0f;
            UIButton button = this.gameObject.GetComponent<UIButton>();
            Color restored = button.defaultColor;
            restored.a = 1.0f;
            button.defaultColor = restored;
            restored = button.hover;
            restored.a = 1.0f;
            button.hover = restored;
            WeaponIconSprite.alpha = 1.0f;
            EnergyIconSprite.alpha = 1.0f;
            WeaponStatusIconSprite.alpha = 0.6f;
            WeapontypeLabel.alpha = 1.0f;
            WeaponCostLabel.alpha = 1.0f;
        } else {
            if (weaponObject.GetComponent<BuildingWeaponSystemScript>().IsPaid) {
                return; // don't blink if weapon is already paid for and is being targeted
            }
            BackgroundSprite.alpha = fadeAmount;
            this.gameObject.GetComponent<UIButton>().defaultColor = BackgroundSprite.color;
            this.gameObject.GetComponent<UIButton>().hover = BackgroundSprite.color;
            WeaponIconSprite.alpha = fadeAmount;
            EnergyIconSprite.alpha = fadeAmount;
            WeaponStatusIconSprite.alpha = fadeAmount;
            WeapontypeLabel.alpha = fadeAmount;
            WeaponCostLabel.alpha = fadeAmount;
        }
    }

    /// <summary>
    /// Hands the weapon to the targeting system. Lasers and missiles also show the GUI, an aiming
    /// message, the second-stage intelligence view and the targeting music; other types get only
    /// the SetActiveWeapon call here.
    /// </summary>
    private void normalTargeting() {
        GameManager.GetCurrentGameManager.GetTargeting().SetActiveWeapon(weaponObject);
        if (weaponType == Interplanetary.BuildingType.WEAPON_LASER) {
            GUI_Manager.GetInstance().ChangeGUIVisibility(true);
            GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage, "aim at the target planet", 2.5f);
            GUI_Manager.GetInstance().GetIntelligenceUI().enabled = true;
            GUI_Manager.GetInstance().GetIntelligenceUI().Init2ndStageTargetingIntelview(weaponName);
            GUI_Manager.GetInstance().TargetingMusicTrans();
        } if(weaponType == Interplanetary.BuildingType.WEAPON_MISSILE) {
            GUI_Manager.GetInstance().ChangeGUIVisibility(true);
            GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage, "Set the trajectory", 2.5f);
            GUI_Manager.GetInstance().GetIntelligenceUI().enabled = true;
            GUI_Manager.GetInstance().GetIntelligenceUI().Init2ndStageTargetingIntelview(weaponName);
            GUI_Manager.GetInstance().TargetingMusicTrans();
        }
    }

    /// <summary>
    /// Passes when the current player's CheckPlayerEnergy accepts the activation energy cost.
    /// </summary>
    private bool checkRecources() {
        PlayerData player = GUI_Manager.GetInstance().GetCurrentPlayer();

        if(player.CheckPlayerEnergy(weaponActivationEnergyCost)) {
            return true;
        }
        return false;
    } // check recourses

    /// <summary>
    /// Clears the weapon's values and the shared targeting state, then refreshes this button's
    /// status color from the building.
    /// </summary>
    private void abortTargeting() {
        weaponObject.GetComponent<BuildingWeaponSystemScript>().ClearWeaponValues();
        GameManager.GetCurrentGameManager.GetTargeting().cleanUpTargeting();
        UpdateWeaponButtonState();
    }

    /// <summary>
    /// Refunds by passing the negated cost to UsePlayerEnergy, so a cost of 40 spends -40. It then
    /// refreshes the resource display and marks the weapon unpaid, so the next click charges again.
    /// </summary>
    private void returnRecources() {
        GUI_Manager.GetInstance().GetCurrentPlayer().UsePlayerEnergy(-weaponObject.GetComponent<BuildingWeaponSystemScript>().Energy_cost_use);
        GUI_Manager.GetInstance().GetRecourceSystem().UpdateRecourceUI();

        weaponObject.GetComponent<BuildingWeaponSystemScript>().SetPaid(false);
    }

    /// <summary>
    /// A weapon that is already paid can be retargeted without another energy check or charge;
    /// otherwise the player must afford the cost. Payment is taken after targeting starts, and
    /// SetPaid(true) prevents a second charge on later clicks.
    /// </summary>
    private void CheckRecourcesAndTypes() {
        if (weaponObject.GetComponent<BuildingWeaponSystemScript>().IsPaid || checkRecources()) {
            if (weaponType == Interplanetary.BuildingType.WEAPON_RAILGUN) {
                GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage, "Set the trajectory", 2.5f);
            }
            normalTargeting();
            if (!weaponObject.GetComponent<BuildingWeaponSystemScript>().IsPaid) {
                GUI_Manager.GetInstance().GetCurrentPlayer().UsePlayerEnergy(weaponObject.GetComponent<BuildingWeaponSystemScript>().Energy_cost_use);
                // Refreshes the weapon list's resource colors, since this spend changes what the
                // player can afford.
                GUI_Manager.GetInstance().GetWeaponListSystem().UpdateWeaponButtonResourceColors();
                GUI_Manager.GetInstance().GetRecourceSystem().UpdateRecourceUI();
                weaponObject.GetComponent<BuildingWeaponSystemScript>().SetPaid(true);
            }

            // Runs after normalTargeting, so the GUI ends up hidden even for lasers and missiles,
            // which showed it above.
            GUI_Manager.GetInstance().ChangeGUIVisibility(false);
        } else {
            GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.errormessage, "Insufficient energy");
            SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.prompt_insfenergy);
        }
    }

    /// <summary>
    /// Tooltip priority is targeted, then unpowered, then the type tooltip. Only a powered,
    /// untargeted, unpaid weapon previews its energy and material costs on the resource bars.
    /// Leaving hover clears the tooltip, the trajectory highlight and both bar highlights.
    /// </summary>
    void OnHover(bool hover) {
        if (hover) {
            weaponObject.GetComponent<BuildingWeaponSystemScript>().SetTrajectoryHighlight(true);
            if (weaponState) {
                GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip_Targeted);
            } else if (!m_isPowered) {
                GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip_NotInGrid);
            } else {
                GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip);
                if (!weaponObject.GetComponent<BuildingWeaponSystemScript>().IsPaid) {
                    GUI_Manager.GetInstance().GetRecourceSystem().GetEnergyRecourceBar().HighlightResourceBar(weaponObject.GetComponent<BuildingWeaponSystemScript>().Energy_cost_use);
                    GUI_Manager.GetInstance().GetRecourceSystem().GetMaterialRecourceBar().HighlightResourceBar(weaponObject.GetComponent<BuildingWeaponSystemScript>().Material_cost_use);
                }
            }
        } else {
            weaponObject.GetComponent<BuildingWeaponSystemScript>().SetTrajectoryHighlight(false);
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
            GUI_Manager.GetInstance().GetRecourceSystem().GetEnergyRecourceBar().StopHighlight();
            GUI_Manager.GetInstance().GetRecourceSystem().GetMaterialRecourceBar().StopHighlight();
        }
    }

    /// <summary>
    /// Re-reads the targeting flag before branching. A right click refunds and reports the abort if
    /// the weapon is targeting and paid, and then always clears targeting and recolors the list. A
    /// left click sends a powered weapon on to the energy check and targeting, while an unpowered
    /// one only gets an error message.
    /// </summary>
    void OnClick() {
        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
        weaponState = weaponObject.GetComponent<BuildingWeaponSystemScript>().GetTargeting();
        if (UICamera.currentTouchID == -2) {
            if (weaponState && weaponObject.GetComponent<BuildingWeaponSystemScript>().GetPaid()) {
                GUI_Manager.GetInstance().ChangeGUIVisibility(true);
                returnRecources();
                GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.errormessage, "Targeting aborted");
            }
            // Runs even when nothing was targeted, so a right click always resets the weapon's
            // targeting values.
            abortTargeting();
            weaponObject.GetComponent<BuildingWeaponSystemScript>().SetTargeting(false);
            GUI_Manager.GetInstance().GetWeaponListSystem().UpdateWeaponButtonResourceColors();

        } else if (UICamera.currentTouchID == -1) {

            if (m_isPowered) {
                CheckRecourcesAndTypes();
            } else {

                GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.errormessage, "Weapon is not connected to the power grid");
            }
        }
    }
}
