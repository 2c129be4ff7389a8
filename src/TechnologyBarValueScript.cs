/*
 * Shows research progress as a whole percentage on this object's label and repeats the same number
 * in a hover tooltip.
 */
using UnityEngine;

public class TechnologyBarValueScript : MonoBehaviour {

	private UILabel technologyProgressBarValue;
	private string m_progressvalue = string.Empty;
	
	void Awake () {
		technologyProgressBarValue = GetComponent<UILabel>();
	}
	
	
	public void SetTechnologyProgressBarValue (float progressValue)
	{
		// A value of 0.456 becomes 45.6 and then rounds to 46; the label and the hover text both
		// use this rounded value.
		progressValue*=100;
		progressValue = Mathf.Round(progressValue*1f)/1f;
		technologyProgressBarValue.text = progressValue.ToString()+" %";
		m_progressvalue = progressValue.ToString();
		
	}
	
	void OnHover(bool hover)
	{
		 
		if (hover)
		{
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger("You have researched the current technology "+m_progressvalue+" percent");
		}
		else
		{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
		
	}
}
