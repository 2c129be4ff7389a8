/*
 * Button that removes the inspected building through the game manager's network call on a left
 * click and shows the refund in a tooltip while hovered. The refund text depends on whether the
 * building still carries a BuildingUnderConstScript component.
 */
using UnityEngine;

public class SellButtonScript : MonoBehaviour {

	public BuildingInfoBox BuildingInfoController;
	public UISprite HighlightSprite;
	private string m_tooltip01 = "Sell this building and get ";
	private string m_tooltip02 = " material and ";
	private string m_tooltip03 = " energy back.";
	private float m_highlight = 0.07f;

	void OnClick(){
		if(UICamera.currentTouchID == -1){
			// play sound
			SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
			// The second argument is the same flag ClearRuinsScript passes to
			// NetworkRemoveBuilding.
			GameManager.GetCurrentGameManager.NetworkRemoveBuilding(BuildingInfoController.GetSelectedBuilding().gameObject,true);
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}

	private void OnHover(bool hover){
		if(hover){
			// SHOW SELLING AMOUNT FOR UNDER CONSTR BUILDINGS
			if(BuildingInfoController.GetSelectedBuilding().GetComponent<BuildingUnderConstScript>()){
				HighlightSprite.alpha = m_highlight; 
				GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_tooltip01+
				                                                          (int)BuildingInfoController.GetSelectedBuilding().Material_cost_build+
				                                                          m_tooltip02+
				                                                          (int)BuildingInfoController.GetSelectedBuilding().Energy_cost_build+
				                                                          m_tooltip03);
			}else{
				// SHOW SELLING AMOUNT FOR FINISHED BUILDINGS
				HighlightSprite.alpha = m_highlight; 
				// A finished building shows each build cost scaled by its sell yield and
				// truncated: with 200 material at a 0.5 yield and 150 energy at 0.5, the tooltip
				// reads Sell this building and get 100 material and 75 energy back.
				GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_tooltip01+
				                                                          (int)(BuildingInfoController.GetSelectedBuilding().Material_yield_sell*BuildingInfoController.GetSelectedBuilding().Material_cost_build)+
				                                                          m_tooltip02+
				                                                          (int)(BuildingInfoController.GetSelectedBuilding().Energy_yield_sell*BuildingInfoController.GetSelectedBuilding().Energy_cost_build)+
				                                                          m_tooltip03);
			}
		}else{
			HighlightSprite.alpha = 0f; 
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
