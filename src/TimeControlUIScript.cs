/*
 * Finds the TimeControlSliderScript among this object's children in Awake and hands it out to
 * callers.
 */
using UnityEngine;

public class TimeControlUIScript : MonoBehaviour {

	private TimeControlSliderScript timeController;
	
	void Awake () 
	{
		timeController = transform.gameObject.GetComponentInChildren<TimeControlSliderScript>();
	}
	
	public TimeControlSliderScript GetTimeControlSlider()
	{
		return timeController;
	}
}
