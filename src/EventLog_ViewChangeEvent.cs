/*
 * Event that stores a game view and, when activated, asks the view manager to move to that view.
 */
using UnityEngine;

public class EventLog_ViewChangeEvent : EventLog_BaseEvent
{
	/// <summary>
	/// OverView until InitViewChangeEvent replaces it.
	/// </summary>
	ViewManager.GameView m_newView = ViewManager.GameView.OverView;
	
	public void InitViewChangeEvent (EventSubCategory _subCat, string _eventName, string _eventDescription, EventIconType _iconType, Color _eventIconColor, ViewManager.GameView _newGameView, int _turnsActive)
	{
		m_type = EventType.ViewChange;
		
		m_newView = _newGameView;
		
		InitEvent(_subCat, _eventName, _eventDescription, _iconType, _eventIconColor, _turnsActive);
	}
	
	public override void ActivateEvent ()
	{
		GameManager.GetCurrentGameManager.CurrentViewManager.MoveToState(m_newView);
		
		base.ActivateEvent();
	}
	
}
