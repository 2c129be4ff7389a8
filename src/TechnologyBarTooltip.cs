/*
 * Shows the research completion rate as a hover tooltip, reading the points from the
 * TechnologyUIScript on this object's grandparent.
 */
using UnityEngine;

public class TechnologyBarTooltip : MonoBehaviour {
	
	private TechnologyUIScript m_technologyUI;
	private string m_toolTip00 = "Completion rate: ";
	
	void Awake () {
		m_technologyUI = transform.parent.gameObject.transform.parent.gameObject.GetComponent<TechnologyUIScript>();
	}
	
	void OnClick()
	{
		GUI_Manager.GetInstance().GetPopSystem().CleanUp();
	}
	
	void OnHover(bool hover)
	{
		if(hover)
		{
			int curr = 0;
			int needed = 0;
			m_technologyUI.GetCurrentResearchPoints(ref curr,ref needed);
			
			// This is integer math that truncates: 30 of 70 gives 3000/70 = 42. When needed is 0,
			// it shows 0 instead of dividing.
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip00+(needed != 0 ? curr*100/needed : 0)+" %");
		}
		else
		{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
