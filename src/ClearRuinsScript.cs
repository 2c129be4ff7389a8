/*
 * Button inside the ruins inspector that removes a ruined building when the player can pay for it.
 * SetTargetBuilding must run first, since it stores the target and caches both removal costs that
 * OnClick checks and OnHover displays.
 */
using UnityEngine;

public class ClearRuinsScript : MonoBehaviour {

	private GameObject targetedBuilding;
	private int m_energyCost;
	private int m_materialCost;
	private string m_tooltip01 = "Clearing these ruins costs ";
	private string m_tooltip02 = " material and ";
	private string m_tooltip03 = " energy.";

	public void SetTargetBuilding(GameObject targetBuilding)
	{
		targetedBuilding = targetBuilding;
		// Costs are truncated to int and read once, so later changes to the building's values do
		// not reach the tooltip or the check.
		m_materialCost = (int)targetBuilding.GetComponent<BaseBuilding>().Ruins_remove_cost_material;
		m_energyCost = (int)targetBuilding.GetComponent<BaseBuilding>().Ruins_remove_cost_energy;
	}

	void OnClick(){
		if(UICamera.currentTouchID == -1){
			PlayerData player = GUI_Manager.GetInstance().GetCurrentPlayer();
			// Both resources must suffice, or the error branch shows a message and plays the
			// insufficient-energy prompt even if only material is short.
			if(player.CheckPlayerEnergy(m_energyCost) && player.CheckPlayerMaterial(m_materialCost)){
				// play sound
				SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
				GameManager.GetCurrentGameManager.NetworkRemoveBuilding(targetedBuilding,true);
			}else{
				GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.errormessage,"not enough resources");
				SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.prompt_insfenergy);
			}
			// Runs in both branches so the tooltip does not outlive the click.
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}

	void OnHover(bool hover){
		if(hover){
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_tooltip01+m_materialCost+m_tooltip02+m_energyCost+m_tooltip03);
			GUI_Manager.GetInstance().GetRecourceSystem().GetEnergyRecourceBar().HighlightResourceBar(m_energyCost);
			GUI_Manager.GetInstance().GetRecourceSystem().GetMaterialRecourceBar().HighlightResourceBar(m_materialCost);
		}else{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
			GUI_Manager.GetInstance().GetRecourceSystem().GetEnergyRecourceBar().StopHighlight();
			GUI_Manager.GetInstance().GetRecourceSystem().GetMaterialRecourceBar().StopHighlight();

		}
	}
}
