using UnityEngine;

/// <summary>
/// One upgrade slot in the info box; SlotID is the index the box uses in its UpgradeSlots array.
/// </summary>
public class BuildingUpgradeSlot : MonoBehaviour {

	// this is the upgrade slot called for the buildingInfoBox GUI
	public UISprite UpgradeIcon;
	public UISprite Highlight;
	public UISprite Background;
	public BuildingInfoBox InfoBox;
	public int SlotID;
	private bool hasProject = false;
	private bool finishedProject = false;
	// full reference of the current upgrade
	private Interplanetary.UpgradeNode m_upgrade;
	// remember the actual alpha value of the highlight to get back there, when mouse leaves the slot
	private float m_highlightAlpha = 0f;
	// static icon names
	private string m_addProject = "buildbox_buildslot_addicon";
	private string m_usedSlot = "buildbox_buildslot_used";
	private string m_freeSlot = "buildbox_buildslot_empty";

	// will be called from the buildbox to fill the upgradeslots with the correct sprites
	public void InitUpgradeSlot(Interplanetary.UpgradeNode upgrade){
		if(upgrade != null){
			m_upgrade = upgrade;
			UpgradeIcon.spriteName = upgrade.Icon;
			Background.spriteName = m_usedSlot;
			hasProject = true;
			// An active upgrade locks the highlight through finishedProject, so setHighlightAlpha
			// no longer changes it.
			if(upgrade.Active == true){
				Highlight.color = Color.yellow;
				UpgradeIcon.alpha = 1f;
				finishedProject = true;
			}else{
				Highlight.color = Color.gray;
				Highlight.alpha = 0.5f;
				UpgradeIcon.alpha = 0.5f;
			}
		}else{
			Background.spriteName = m_freeSlot;
			UpgradeIcon.spriteName = m_addProject;
			UpgradeIcon.alpha = 1f;
			Highlight.color = Color.white;
			Highlight.alpha = 0f;
		}
		// make the sprite size pixel perfect
		UpgradeIcon.MakePixelPerfect();
		// push the icon 0.1f to front
		UpgradeIcon.transform.localPosition = new Vector3(UpgradeIcon.transform.localPosition.x,UpgradeIcon.transform.localPosition.y,-0.1f);
	}

	public void DisableUpgradeSlot(){
		gameObject.SetActive(false);
	}

	public void RefreshHighlightAlpha(){
		m_highlightAlpha = Highlight.alpha;
	}

	public void setHighlightAlpha(float amount){
		if(!finishedProject){
			Highlight.alpha = amount;
		}
	}

	// MOUSE METHODS
	void OnClick(){
		InfoBox.OpenUpgradeSlot(SlotID);
	}
	
	void OnHover(bool hover){
		if(hover){
			// remember the actual highlight value to get back after mouse goes away
			RefreshHighlightAlpha();
			Highlight.alpha = 1f;
			if(m_upgrade != null){
				InfoBox.ShowUpgradeDescription(m_upgrade.Description,true);
			}
		}else{
			Highlight.alpha = m_highlightAlpha;
			if(m_upgrade != null){
				InfoBox.ShowUpgradeDescription(m_upgrade.Description,false);
			}
		}
	}
}
