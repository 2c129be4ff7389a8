/*
 * Button that starts a power-grid connection from the inspected building: a left click puts the
 * building into its add-grid mode, closes the inspector and tells the player to click the building
 * to connect to. Hovering shows a tooltip with the building's free connector count.
 */
using UnityEngine;

public class ConnectButtonScript : MonoBehaviour {
	
	public BuildingInfoBox BuildingInfoController;
	public UISprite HighlightSprite;
	private string m_tooltip00 = "You can build a powergrid between two buildings,\nif both buildings have a free connector slot";
	private string m_tooltip01 = "\nThis building has currently ";
	private string m_tooltip02 = " free connector slots";
	private float m_highlight = 0.07f;

	void OnClick(){
		if(UICamera.currentTouchID == -1){
			SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
			BuildingInfoController.GetSelectedBuilding().setAddPowerGrid(true);
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
			GUI_Manager.GetInstance().GetBuildingInfoSystem().hideAllControllers();
			GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Click a building to connect to it.");
		}
	}
	
	private void OnHover(bool hover){
		if(hover){
			HighlightSprite.alpha = m_highlight; 
			// The free slot count is read at each hover, so the tooltip reflects connections made
			// since the inspector opened.
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_tooltip00+m_tooltip01+BuildingInfoController.GetSelectedBuilding().GetFreePowerGridSlots()+m_tooltip02);
		}else{
			HighlightSprite.alpha = 0f; 
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
