/*
 * Keeps the list of event-log GameObjects, creates new ones as children of a pool object, and
 * limits how often the event GUI is refreshed. Each Add method builds a GameObject, attaches one
 * EventLog_* component, initializes it, parents it under the pool, appends it to the list and asks
 * for a refresh. UpdateEvents refreshes at once only after enough time has built up and otherwise
 * marks a refresh as pending. UpdateEventManager takes elapsed time, removes camera events whose
 * target is gone, advances the counter and carries out any pending refresh. The Add methods create
 * nothing unless the GameManager reports ready and DISABLE_EVENTS is false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventLogManager
{
	/// <summary>
	/// Parent for every event object created here; the Add methods read its transform, so it must
	/// be set before any event is added.
	/// </summary>
	private GameObject m_eventLogPool	= null;
	
	
	/// <summary>
	/// Event objects in the order they were added; each is expected to carry an
	/// EventLog_BaseEvent-derived component, since DismissAllEvents and CleanDeadCameraEvents read
	/// one from every entry.
	/// </summary>
	List<GameObject> m_allEventsList = new List<GameObject>();
	
	
	/// <summary>
	/// Time built up since the last throttled refresh; it starts at 0, so a refresh asked for at
	/// once is only marked pending until 0.5 has accrued.
	/// </summary>
	private float m_eventGuiUpdateCounter = 0.0f;
	private float m_eventGuiUpdateLimit = 0.5f;
	private bool m_eventGuiUpdatePending = false;
	
	
	/// <summary>
	/// When true, all four Add methods return without creating anything.
	/// </summary>
	private bool DISABLE_EVENTS	= false;
	
	
	
	
	public EventLogManager (GameObject _eventLogPool)
	{
		m_eventLogPool = _eventLogPool;
	}
	
	/// <summary>
	/// Returns the field itself, so callers see later additions and removals.
	/// </summary>
	public List<GameObject> GetAllEventsList ()
	{
		return m_allEventsList;
	}
	
	public void DismissAllEvents ()
	{	
		// Only sets each event's dismissed flag; the objects stay in the list and are not
		// destroyed here.
		for (int i = 0; i < m_allEventsList.Count; i++)
		{
			m_allEventsList[i].GetComponent<EventLog_BaseEvent>().DismissEvent();
		}
		
		UpdateEvents();
	}
	
	/// <summary>
	/// Relies on Unity's null comparison: a destroyed target compares equal to null, which is how a
	/// gone target is detected.
	/// </summary>
	private void CleanDeadCameraEvents ()
	{
		for (int i = 0; i < m_allEventsList.Count; i++)
		{
			//DESTROY CAMERA EVENTS WHOSE TARGET IS GONE
			if (m_allEventsList[i].GetComponent<EventLog_CameraInfoEvent>() != null && 
				m_allEventsList[i].GetComponent<EventLog_CameraInfoEvent>().GetCameraEventTarget() == null &&
				m_allEventsList[i].GetComponent<EventLog_BaseEvent>().GetEventIconType() != EventLog_BaseEvent.EventIconType.building_Destroyed_event)
			{
				// Building-destroyed events are kept even after their target is gone.
				GameObject.Destroy(m_allEventsList[i]);
				m_allEventsList.RemoveAt(i);
				
				// Refreshes directly, outside the throttle, so removals show immediately.
				GameManager.GetCurrentGameManager.UpdateEventGui();
			}
		}		
	}
	
	/// <summary>
	/// Refreshes the GUI only if half a second has built up; the counter is reset on refresh, and
	/// calls made sooner are deferred until the limit is reached.
	/// </summary>
	public void UpdateEvents ()
	{
		// Example: with deltaTime 0.1 per UpdateEventManager call, five calls bring the counter to
		// 0.5, after which this branch refreshes and resets it to 0.
		if (m_eventGuiUpdateCounter >= m_eventGuiUpdateLimit)
		{
			GameManager.GetCurrentGameManager.UpdateEventGui();
			m_eventGuiUpdateCounter = 0.0f;
			m_eventGuiUpdatePending = false;
		}
		else
		{
			m_eventGuiUpdatePending = true;
		}
	}
	
	public void UpdateEventManager (float deltaTime)
	{
		// Cleanup runs before the counter and pending checks, so a pending refresh in the same
		// call already reflects removed events.
		CleanDeadCameraEvents();
		
		if (m_eventGuiUpdateCounter < m_eventGuiUpdateLimit)
		{
			// Only grows while below the limit, so it stops at the first value of 0.5 or more and
			// cannot run up without bound.
			m_eventGuiUpdateCounter += 1.0f * deltaTime;
		}
		
		// Carries out a refresh that was deferred by an earlier UpdateEvents call once the limit
		// is reached.
		if (m_eventGuiUpdatePending && m_eventGuiUpdateCounter >= m_eventGuiUpdateLimit)
		{
			UpdateEvents();
		}
	}
	
	//ADD EVENTS
	
	
	public void AddCameraEvent (EventLog_BaseEvent.EventSubCategory _subCat, int _turnsActive, string _eventName, string _eventDescription, EventLog_BaseEvent.EventIconType _iconType, Color _eventIconColor, GameObject _cameraTarget)
	{
		if (GameManager.GetCurrentGameManager.GameManagerReady && !DISABLE_EVENTS)
		{
			// Camera events are named after the event name, while the other kinds use a prefix
			// plus the current list count.
			GameObject eventHolder = new GameObject(_eventName);
			
			eventHolder.AddComponent<EventLog_CameraInfoEvent>();
			eventHolder.GetComponent<EventLog_CameraInfoEvent>().InitCameraInfoEvent(_subCat, _eventName, _eventDescription, _iconType, _eventIconColor, _cameraTarget, _turnsActive);
		
			eventHolder.transform.parent = m_eventLogPool.transform;
			
			m_allEventsList.Add(eventHolder);
			
			UpdateEvents();
		}
	}
	
	public void AddInfoEvent (EventLog_BaseEvent.EventSubCategory _subCat, int _turnsActive, string _eventName, string _eventDescription, EventLog_BaseEvent.EventIconType _iconType, Color _eventIconColor)
	{
		if (GameManager.GetCurrentGameManager.GameManagerReady && !DISABLE_EVENTS)
		{
			// Example: with two events already listed, this object is named "infoEvent 2".
			GameObject eventHolder = new GameObject("infoEvent " + m_allEventsList.Count);
			
			eventHolder.AddComponent<EventLog_InfoEvent>();
			eventHolder.GetComponent<EventLog_InfoEvent>().InitInfoEvent(_subCat, _eventName, _eventDescription, _iconType, _eventIconColor, _turnsActive);
		
			eventHolder.transform.parent = m_eventLogPool.transform;
			
			m_allEventsList.Add(eventHolder);
			
			UpdateEvents();
		}
	}
	
	public void AddViewChangeEvent (EventLog_BaseEvent.EventSubCategory _subCat, int _turnsActive, string _eventName, string _eventDescription, EventLog_BaseEvent.EventIconType _iconType, Color _eventIconColor, ViewManager.GameView _newView)
	{
		if (GameManager.GetCurrentGameManager.GameManagerReady && !DISABLE_EVENTS)
		{
			GameObject eventHolder = new GameObject("viewChangeEvent " + m_allEventsList.Count);
			
			eventHolder.AddComponent<EventLog_ViewChangeEvent>();
			eventHolder.GetComponent<EventLog_ViewChangeEvent>().InitViewChangeEvent(_subCat, _eventName, _eventDescription, _iconType, _eventIconColor, _newView, _turnsActive);
		
			eventHolder.transform.parent = m_eventLogPool.transform;
			
			m_allEventsList.Add(eventHolder);
			
			UpdateEvents();
		}
	}
	
	
	public void AddTutorialEvent (EventLog_BaseEvent.EventSubCategory _subCat, int _turnsActive, string _eventName, string _eventDescription, Color _eventIconColor, TutorialUI.TutorialType _tutorialType, int _tutorialPage )
	{
		if (GameManager.GetCurrentGameManager.GameManagerReady && !DISABLE_EVENTS)
		{
			GameObject eventHolder = new GameObject("tutorialEvent " + m_allEventsList.Count);
			
			eventHolder.AddComponent<EventLog_TutorialEvent>();
			// The tutorial icon is always used here; no icon parameter is taken.
			eventHolder.GetComponent<EventLog_TutorialEvent>().InitTutorialEvent(_subCat, _eventName, _eventDescription, EventLog_BaseEvent.EventIconType.tutorial_event, _eventIconColor, _turnsActive, _tutorialType, _tutorialPage);
		
			eventHolder.transform.parent = m_eventLogPool.transform;
			
			m_allEventsList.Add(eventHolder);
			
			UpdateEvents();
		}
	}
	
	public void SendAttackEventToAttacker (GameObject _targetBuilding, GameObject _attackProjectile, EventLog_BaseEvent.EventSubCategory _subCat, int _turnsActive, string _eventName, string _eventDescription, EventLog_BaseEvent.EventIconType _iconType, Color _eventIconColor, GameObject _cameraTarget)
	{
	      
	}
	
	public void SendAttackEventToTarget (GameObject _targetBuilding, GameObject _attackProjectile, EventLog_BaseEvent.EventSubCategory _subCat, int _turnsActive, string _eventName, string _eventDescription, EventLog_BaseEvent.EventIconType _iconType, Color _eventIconColor, GameObject _cameraTarget)
	{
	    
	}
	
	public void SendDefenceEventToAttacker (GameObject _defenceBuilding, GameObject _attackProjectile, EventLog_BaseEvent.EventSubCategory _subCat, int _turnsActive, string _eventName, string _eventDescription, EventLog_BaseEvent.EventIconType _iconType, Color _eventIconColor, GameObject _cameraTarget)
	{
	  
	}
	
	public void SendDefenceEventToDefender (GameObject _defenceBuilding, GameObject _attackProjectile, EventLog_BaseEvent.EventSubCategory _subCat, int _turnsActive, string _eventName, string _eventDescription, EventLog_BaseEvent.EventIconType _iconType, Color _eventIconColor, GameObject _cameraTarget)
	{
	   
	}
}
