/*
 * Shows the ToolTip text in the shared pop-up system while hovered and clears it when the pointer
 * leaves.
 */
using UnityEngine;

public class AddMouseOverText : MonoBehaviour
{
    public string ToolTip = "Sample Text";

	// on mouseover tooltip
	void OnHover(bool hover){
		if (hover){
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(ToolTip);
		}else{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
};
