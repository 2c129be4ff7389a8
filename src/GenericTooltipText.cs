/*
 * Shows a localised tooltip on hover, looked up by TooltipID, and clears it when the pointer
 * leaves.
 */
using UnityEngine;

public class GenericTooltipText : MonoBehaviour
{
	public string TooltipID;

	// on mouseover tooltip
	void OnHover(bool hover){
		if (hover){
			string data = GameManager.GetCurrentGameManager.GetCurrentLocalisationManager().GetString(TooltipID);
			// A null, empty, "_non_" or single-space result counts as no translation, so the raw
			// ID is shown instead.
			if(!string.IsNullOrEmpty( data ) && data != "_non_" && data != " ")
			{
				GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(data);
			}
			else
			{
				GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(TooltipID);
			}

		}else{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
};
