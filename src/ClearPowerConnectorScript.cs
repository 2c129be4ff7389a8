/*
 * Button that removes every power-grid link of the inspected building on a left click, then clears
 * the tooltip, closes the inspector and posts a message; hovering tints its highlight and shows a
 * tooltip.
 */
using UnityEngine;

public class ClearPowerConnectorScript : MonoBehaviour {
	
	public BuildingInfoBox BuildingInfoController;
	public UISprite HighlightSprite;
	private string m_tooltip00 = "You can clear all powergrid connections from this building";
	private float m_highlight = 0.07f;

	void OnClick(){
		// NGUI reports the left mouse button as touch ID -1, so other buttons do nothing here.
		if(UICamera.currentTouchID == -1){
			SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
			BuildingInfoController.GetSelectedBuilding().RemoveAllPowerGridLinks();
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
			GUI_Manager.GetInstance().GetBuildingInfoSystem().hideAllControllers();
			GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Cleared all power connectors.");
		}
	}

	private void OnHover(bool hover){
		if(hover){
			HighlightSprite.alpha = m_highlight; 
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_tooltip00);
		}else{
			HighlightSprite.alpha = 0f; 
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
