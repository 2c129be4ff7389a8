/*
 * Button that repairs the inspected building on a left click and closes the inspector afterwards;
 * hovering shows the repair cost and marks those amounts on the energy and material bars until the
 * pointer leaves.
 */
using UnityEngine;

public class FixButtonScript : MonoBehaviour {
	
	public BuildingInfoBox BuildingInfoController;
	public UISprite HighlightSprite;
	private string m_tooltip01 = "Repair this building back to full health\nRepairing costs ";
	private string m_tooltip02 = " energy and ";
	private string m_tooltip03 = " material";
	private float m_highlight = 0.07f;

	void OnClick(){
		// when left clicked
		if(UICamera.currentTouchID == -1){
			// The build UI buttons are refreshed only when a build UI is present; the repair
			// itself runs either way.
			if(GUI_Manager.GetInstance().GetBuildUI() != null){
				GUI_Manager.GetInstance().GetBuildUI().UpdateBuildingButtons();
			}
			SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
			BuildingInfoController.GetSelectedBuilding().RepairLocalBuilding();
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
			GUI_Manager.GetInstance().GetBuildingInfoSystem().hideAllControllers();
		}
	}
	
	private void OnHover(bool hover){
		if(hover){
			HighlightSprite.alpha = m_highlight;
			// Tooltip example with a repair cost of 40 energy and 25 material: Repair this
			// building back to full health, then on a new line, Repairing costs 40 energy and 25
			// material.
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_tooltip01+BuildingInfoController.GetSelectedBuilding().Energy_cost_repair+m_tooltip02+BuildingInfoController.GetSelectedBuilding().Material_cost_repair+m_tooltip03);
			GUI_Manager.GetInstance().GetRecourceSystem().GetEnergyRecourceBar().HighlightResourceBar(BuildingInfoController.GetSelectedBuilding().Energy_cost_repair);
			GUI_Manager.GetInstance().GetRecourceSystem().GetMaterialRecourceBar().HighlightResourceBar(BuildingInfoController.GetSelectedBuilding().Material_cost_repair);
		}else{
			HighlightSprite.alpha = 0f; 
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
			GUI_Manager.GetInstance().GetRecourceSystem().GetEnergyRecourceBar().StopHighlight();
			GUI_Manager.GetInstance().GetRecourceSystem().GetMaterialRecourceBar().StopHighlight();
		}
	}
}
