/*
 * Event carrying only the base data; activation runs just the base hook, which is empty.
 */
using UnityEngine;

public class EventLog_InfoEvent : EventLog_BaseEvent 
{
	public void InitInfoEvent (EventSubCategory _subCat, string _eventName, string _eventDescription, EventIconType _iconType, Color _eventIconColor, int _turnsActive)
	{
		m_type = EventType.Info;
		
		InitEvent(_subCat, _eventName, _eventDescription, _iconType, _eventIconColor, _turnsActive);
	}
	
	public override void ActivateEvent ()
	{
		base.ActivateEvent();
	}
	
}
