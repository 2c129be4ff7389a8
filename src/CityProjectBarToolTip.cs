/*
 * Shows a fixed description tooltip while the project bar is hovered and clears the popup when the
 * pointer leaves.
 */
using UnityEngine;

public class CityProjectBarToolTip : MonoBehaviour {
	
	// Variables
	private string m_toolTip = "This is your current ongoing project's progressbar.";
	
	// Tooltip for bar
	void OnHover(bool hover)
	{
	   if(hover)
	   {
		  GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip); 
	   }
	   else
	   {
		  GUI_Manager.GetInstance().GetPopSystem().CleanUp();
	   }
	}
}
