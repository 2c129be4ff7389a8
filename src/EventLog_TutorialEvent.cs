/*
 * Event that stores a tutorial type and page and, when activated, opens that page through the
 * tutorial system reached via GUI_Manager.
 */
using UnityEngine;

public class EventLog_TutorialEvent : EventLog_BaseEvent
{
	/// <summary>
	/// Fields, set by InitTutorialEvent; it does not set m_type, so the base default stays.
	/// </summary>
	TutorialUI.TutorialType _type;
	int _page;	
	
	public void InitTutorialEvent (EventSubCategory _subCat, string _eventName, string _eventDescription, EventIconType _iconType, Color _eventIconColor, int _turnsActive, TutorialUI.TutorialType _tutorialType, int _tutorialPage)
	{
		_type = _tutorialType;
		_page = _tutorialPage;
		
		InitEvent(_subCat, _eventName, _eventDescription, _iconType, _eventIconColor, _turnsActive);
	}
		
	public override void ActivateEvent ()
	{
		GUI_Manager.GetInstance().GetTutorialSystem().GetComponent<TutorialSystem>().InitTutorial(_type, _page);
		
		base.ActivateEvent();
	}
}
