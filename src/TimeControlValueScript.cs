/*
 * Shows a time value as a whole percentage on this object's label, so 1.5 from the slider becomes
 * 150 %.
 */
using UnityEngine;

public class TimeControlValueScript : MonoBehaviour {

	private UILabel timeControlValueText;
	
	void Awake () 
	{
		timeControlValueText = GetComponent<UILabel>();
	}
	
	
	public void SetTimeControlValueText (float timevalue)
	{
		timevalue*=100;
		timevalue = Mathf.Round(timevalue*1f)/1f;
		
		timeControlValueText.text = timevalue.ToString() +" %";
	}
}
