/*
 * Builds an upgrade picker for one upgrade slot of a building. UpgradeMenu creates one
 * UpgradeIcons per available upgrade in a row. Each icon calls back into the menu: hovering fills
 * the information panel and moves the highlight, and clicking tries to put that upgrade in the
 * slot. Selection and cancellation go through the building's upgrade handler, then refresh the
 * resource UI and building buttons. A failed selection shows the handler's reason as an error
 * message. The cancel button appears only when the shown upgrade is the one in the slot and is not
 * yet active.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeIcons : MonoBehaviour {

    public UISprite Background;
    public UISprite UpgradeIcon;
    public UISprite Highlight;
    public Color Normal, Unlocked, BackgroundHighlight, IconHighlight, Locked, Bought;

    private Color m_currentActiveBG;
    private Color m_currentActiveIcon;
    private UpgradeMenu m_upgradeMenu;
    private Interplanetary.UpgradeNode m_upgrade;
    /// <summary>
    /// Set for the icon of the upgrade already in the slot; hovering a locked icon only raises its
    /// alpha and shows no resource cost preview.
    /// </summary>
    private bool m_Locked = false;

    public void InitUpgradeIcon(UpgradeMenu upgradeMenu, Interplanetary.UpgradeNode upgrade, bool active)
    {
        m_upgradeMenu = upgradeMenu;
        m_upgrade = upgrade;
        UpgradeIcon.spriteName = upgrade.Icon;

        // The menu passes true for the upgrade currently in this slot, which gets the Bought
        // background and a yellow highlight ring.
        if (active)
        {
            ChangeIconState(Bought, Normal);
            Highlight.alpha = 1.0f;
            Highlight.color = Color.yellow;
            m_Locked = true;
        }
        else
        {
            ChangeIconState(Normal, Normal);
        }
    }

    void OnHover(bool hover)
    {
        if (hover)
        {
            // Colours are saved before any hover change so hover exit can put them back; this also
            // means the highlight colours set by OnClick last only until the pointer leaves.
            saveIconState();
            // showCancel is true only while the upgrade is not active, matching the cancel rules
            // in BuildUpgradeInformation.
            m_upgradeMenu.BuildUpgradeInformation(m_upgrade, !m_upgrade.Active);
            m_upgradeMenu.HighlightIcon(this.gameObject);

            if (m_Locked)
            {
                Background.alpha += 0.1f;
                UpgradeIcon.alpha += 0.1f;
            }
            else
            {
                ChangeIconState(BackgroundHighlight, IconHighlight);
                // Previews the upgrade's energy and material costs on the resource bars; hover
                // exit stops both previews.
                GUI_Manager.GetInstance().GetRecourceSystem().GetEnergyRecourceBar().HighlightResourceBar(m_upgrade.Energy_cost_build);
                GUI_Manager.GetInstance().GetRecourceSystem().GetMaterialRecourceBar().HighlightResourceBar(m_upgrade.Material_cost_build);
            }   
        }
        else
        {
            ChangeIconState(m_currentActiveBG, m_currentActiveIcon);
            GUI_Manager.GetInstance().GetRecourceSystem().GetEnergyRecourceBar().StopHighlight();
            GUI_Manager.GetInstance().GetRecourceSystem().GetMaterialRecourceBar().StopHighlight();
        }
    }

    public void ToggleHighlight(bool isHighlighted)
    {
        if (isHighlighted)
        {
            Highlight.alpha = 1.0f;
        }
        else
        {
            Highlight.alpha = 0.0f;
        }
    }

    void OnClick()
    {
        m_upgradeMenu.SelectUpgrade(m_upgrade);
        ChangeIconState(BackgroundHighlight, IconHighlight);
    }

    void saveIconState()
    {
        m_currentActiveBG = Background.color;
        m_currentActiveIcon = UpgradeIcon.color;
    }

    void ChangeIconState(Color bgColor, Color iconColor)
    {
        Background.color = bgColor;
        UpgradeIcon.color = iconColor;
    }
}

public class UpgradeMenu : MonoBehaviour {

    public UIDragObject DragObjectScript;
    public CloseBuildingControls BuildingControls;
    public GameObject UpgradeIconPrefab;
    public UILabel DescriptionText, UpgradeName, MaterialCost, EnergyCost;
    public UILabel UpgradeCancelLabel;
    public UISprite UpgradeCancelBG;

    private BuildingInfoBox m_buildingInfoBox;
    private int m_slotID;
    private BaseBuilding m_selectedBuilding;
    private List<GameObject> m_upgradeIcons;

    /// <summary>
    /// The building and slot must be stored before CreateUpgradeIcons, which reads them; the cancel
    /// collider starts disabled until BuildUpgradeInformation enables it.
    /// </summary>
    public void InitUpgradeMenu(BuildingInfoBox buildingInfo, GameObject dragReference, int slotNumber, BaseBuilding selectedBuilding)
    {
        m_buildingInfoBox = buildingInfo;
        DragObjectScript.target = dragReference.transform;
        BuildingControls.InfoBox = buildingInfo;
        m_slotID = slotNumber;
        m_selectedBuilding = selectedBuilding;
        UpgradeCancelBG.GetComponent<BoxCollider>().enabled = false;

        m_upgradeIcons = new List<GameObject>();
        CreateUpgradeIcons();
    }

    public void SelectUpgrade(Interplanetary.UpgradeNode selectedUpgrade)
    {
        // AddUpgradeToSlot reports success as a bool; only on success are the info box and shared
        // UI refreshed, and otherwise the handler is asked why it failed.
        if (m_selectedBuilding.GetUpgradeHandler().AddUpgradeToSlot(selectedUpgrade, m_slotID))
        {
            m_buildingInfoBox.UpdateUpgradeSelection(selectedUpgrade);
            GUI_Manager.GetInstance().GetRecourceSystem().UpdateRecourceUI();
            GUI_Manager.GetInstance().GetBuildUI().UpdateBuildingButtons();
        }
        else
        {
            string errorMessage = m_selectedBuilding.GetUpgradeHandler().GetUpgradeFailReason();
            GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(
                MessageSystem.MessageSystemTypes.errormessage, errorMessage);
        }
    }

    private void CreateUpgradeIcons()
    {
        List<Interplanetary.UpgradeNode> availibleUpgrades = m_selectedBuilding.GetUpgradeHandler().GetAvailibleUpgrades();
        Interplanetary.UpgradeNode upgradeInSlot = m_selectedBuilding.GetUpgradeHandler().GetUpgradeInSlot(m_slotID);
        
        bool IsInSlotActive = false;
        for (int i = 0; i < availibleUpgrades.Count; i++)
        {
            // Reset on each pass so only the upgrade matching the slot is flagged.
            IsInSlotActive = false;

            if (upgradeInSlot != null)
            {
                if (isUpgradeInSlot(availibleUpgrades[i]))
                {
                    IsInSlotActive = true;
                    BuildUpgradeInformation(availibleUpgrades[i], !availibleUpgrades[i].Active);
                }
            }

            GameObject icon = NGUITools.AddChild(this.gameObject, UpgradeIconPrefab);
            icon.name = availibleUpgrades[i].Id;
            // Icons sit 80 units apart starting at x = -215: index 0 at -215, index 3 at 25, all
            // at y 300 and z -1.
            icon.transform.localPosition = new Vector3((-215 + (i * 80)), 300, -1);
            icon.GetComponent<UpgradeIcons>().InitUpgradeIcon(this, availibleUpgrades[i], IsInSlotActive);
            m_upgradeIcons.Add(icon);

            // The first icon always starts highlighted and fills the panel. If a later icon holds
            // the slot, its earlier BuildUpgradeInformation call has already run, and
            // HighlightIcon moves the highlight to it.
            if (i == 0)
            {
                if (IsInSlotActive)
                {
                    BuildUpgradeInformation(availibleUpgrades[i], !availibleUpgrades[i].Active);
                }
                else
                {
                    BuildUpgradeInformation(availibleUpgrades[i], false);
                }

                icon.GetComponent<UpgradeIcons>().ToggleHighlight(true);
            }

            if (IsInSlotActive)
            {
                HighlightIcon(icon);
            }
        }
    }

    /// <summary>
    /// Turns the highlight on for the matching icon and off for every other icon in the list.
    /// </summary>
    public void HighlightIcon(GameObject upgradeIcon)
    {
        for (int i = 0; i < m_upgradeIcons.Count; i++)
        {
            if(m_upgradeIcons[i] == upgradeIcon)
            {
                m_upgradeIcons[i].GetComponent<UpgradeIcons>().ToggleHighlight(true);
            }
            else
            {
                m_upgradeIcons[i].GetComponent<UpgradeIcons>().ToggleHighlight(false);
            }
        }   
    }
    
    public void CancelUpgrade()
    {
        // Does nothing when the slot is empty; otherwise it removes the upgrade and asks the info
        // box to refresh its upgrade menu.
        Interplanetary.UpgradeNode upgradeInSlot = m_selectedBuilding.GetUpgradeHandler().GetUpgradeInSlot(m_slotID);
        if (upgradeInSlot != null)
        {
            m_selectedBuilding.GetUpgradeHandler().RemoveUpgrade(m_slotID);
            m_buildingInfoBox.RefreshUpgradeMenu();
            GUI_Manager.GetInstance().GetRecourceSystem().UpdateRecourceUI();
            GUI_Manager.GetInstance().GetBuildUI().UpdateBuildingButtons();
        }
    }

    private bool isUpgradeInSlot(Interplanetary.UpgradeNode upgradeToCheck)
    {
        Interplanetary.UpgradeNode upgradeInSlot = m_selectedBuilding.GetUpgradeHandler().GetUpgradeInSlot(m_slotID);
        // Upgrades are matched by Id, not by object reference.
        if (upgradeInSlot != null && upgradeToCheck.Id == upgradeInSlot.Id)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private bool isUpgradeInSlotActive(Interplanetary.UpgradeNode upgradeToCheck)
    {
        Interplanetary.UpgradeNode upgradeInSlot = m_selectedBuilding.GetUpgradeHandler().GetUpgradeInSlot(m_slotID);
        // Same Id match as isUpgradeInSlot, but it also needs the slotted upgrade to be active.
        if (upgradeInSlot != null && upgradeToCheck.Id == upgradeInSlot.Id && upgradeInSlot.Active)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void BuildUpgradeInformation(Interplanetary.UpgradeNode selectedUpgrade, bool showCancel)
    {
        // An active upgrade in the slot can't be cancelled here, so the button is hidden and
        // unclickable whatever showCancel says.
        if (isUpgradeInSlotActive(selectedUpgrade))
        {
            UpgradeCancelBG.GetComponent<BoxCollider>().enabled = false;
            UpgradeCancelBG.alpha = 0.0f;
            UpgradeCancelLabel.alpha = 0.0f;
        }
        else
        {
            // The collider is only enabled when the button is visible, that is when the
            // upgrade is the one in the slot and showCancel is set.
            UpgradeCancelBG.GetComponent<BoxCollider>().enabled = isUpgradeInSlot(selectedUpgrade) && showCancel;
            if (isUpgradeInSlot(selectedUpgrade) && showCancel)
            {
                UpgradeCancelBG.alpha = 0.55f;
                UpgradeCancelLabel.alpha = 0.55f;
            }
            else
            {
                UpgradeCancelBG.alpha = 0.0f;
                UpgradeCancelLabel.alpha = 0.0f;
            }
        }
        // The name, costs and description are updated in every case, whatever the cancel button
        // does.
        UpgradeName.text = selectedUpgrade.Name;
        MaterialCost.text = selectedUpgrade.Material_cost_build.ToString();
        EnergyCost.text = selectedUpgrade.Energy_cost_build.ToString();
        DescriptionText.text = selectedUpgrade.Description;
    }
}
