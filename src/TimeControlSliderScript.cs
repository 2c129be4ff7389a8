/*
 * Links a UI slider to time simulation. A slider change doubles the slider's 0 to 1 value to a
 * range of 0 to 2, shows it in a sibling TimeControlValueScript label, and moves the time state
 * handler to that point. Hovering shows a fixed tooltip, and a click closes it.
 */
using UnityEngine;

public class TimeControlSliderScript : MonoBehaviour {

	
	[SerializeField]
	private UISlider timecontrolSlider;
	private float currentValue = 0;

	string m_toolTip = "Simulate the passage of time and choose when to fire different weapons.";
	
	void Awake () {
		timecontrolSlider = this.gameObject.GetComponent<UISlider>();	
		// The starting value is copied as it is, without the doubling that OnSliderChange applies.
		currentValue = timecontrolSlider.sliderValue;
		
	}
	
	public float GetSliderValue()
	{
		return currentValue;
	}
	
	public void SetSliderValue(float wantedTime)
	{
		// The wanted time is stored and written to the slider without the doubling.
		currentValue = wantedTime;
		timecontrolSlider.sliderValue = currentValue;
	}
	
	private void OnSliderChange()
	{
		// A slider at 0.5 gives 1.0, which goes to both the label and the time handler.
		currentValue = (timecontrolSlider.sliderValue*2);
		// The label is found by searching the parent's children, so it must be a sibling or sit
		// below this object's parent.
		this.transform.parent.GetComponentInChildren<TimeControlValueScript>().SetTimeControlValueText(currentValue);
		
		GameManager.GetCurrentGameManager.CurrentTimeStateHandler.MoveInTime (currentValue);
	}
	
	void OnClick()
	{
		GUI_Manager.GetInstance().GetPopSystem().CleanUp();
	}
	
	void OnHover(bool hover)
	{
		if (hover)
		{
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip);
		}
		else
		{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
