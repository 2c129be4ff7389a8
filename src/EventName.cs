/*
 * Caches the sibling UILabel in Awake and lets callers replace its text with an event name;
 * SetEventName needs Awake to have run.
 */
using UnityEngine;

public class EventName : MonoBehaviour
{
	private UILabel eventNameLabel;

	private void Awake()
	{
		eventNameLabel = GetComponent<UILabel>();
	}

	public void SetEventName(string eventName)
	{
		eventNameLabel.text = eventName;
	}
}
