/*
 * Shows the vision value on its label and keeps a copy so the hover tooltip can add the same
 * number; leaving clears the tooltip.
 */
using UnityEngine;

public class VisibilityValueScript : MonoBehaviour {

	private UILabel m_visibilityValue;

	private int m_visionValue;

	private string m_toolTip00 = "Your total Intel Points (Intelligence - Enemy's Counterintelligence)\nis: ";
	
	void Awake () {
		m_visibilityValue = GetComponent<UILabel>();
	}
	
	public void SetVisibilityValue(int visionValue){
		m_visibilityValue.text = "Vision: " + visionValue; 
		// The stored copy lets OnHover show the value without parsing the label text.
		m_visionValue = visionValue;
	}

	// on mouseover tooltip
	void OnHover(bool hover)
	{
		if (hover){
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip00 + m_visionValue.ToString());
		}else{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
