/*
 * Base component for event-log entries, holding name, description, icon, color, subcategory, type
 * and the turns during which the event stays active. Subclasses set their type and extra data,
 * then call InitEvent, which stores the shared fields and works out creation and dismiss turns
 * from the current game round. ActivateEvent is an empty virtual hook that subclasses override for
 * what happens when an event is triggered.
 */
using UnityEngine;

public class EventLog_BaseEvent : MonoBehaviour
{
	public bool IsDeadEvent
	{
		get;
		set;
	}
	
	/// <summary>
	/// Dismiss turn is creation turn plus turns active, or -1 when the event has no end turn.
	/// </summary>
	protected int m_EventCreationTurn;
	protected int m_EventDismissTurn;
	
	/// <summary>
	/// Set only by DismissEvent; nothing shown clears it.
	/// </summary>
	protected bool m_eventDismissed;
	
	protected Color m_eventIconColor = Color.white;
	
	protected EventIconType m_eventIcon = EventIconType._NO_ICON;
	protected string m_eventName = string.Empty;
	protected string m_eventDescription = string.Empty;
	
	/// <summary>
	/// Default type; each subclass sets its own before calling InitEvent.
	/// </summary>
	protected EventType m_type = EventType.Info;
	protected EventSubCategory m_subCategory = EventSubCategory.Generic;
	
	
	
	
	
	
	
	public enum EventType
	{
		CameraInfo = 0,
		Info = 1,
		ViewChange = 2,
		Tutorial = 3
	}
	
	public enum EventSubCategory
	{
		Attack = 0,
		Defence = 1,
		Intel = 2,
		Research = 3,
		Build = 4,
		Power = 5,
		Material = 6,
		Population = 7,
		Tutorial = 8,
		Generic = 9
	}
	
	public enum EventIconType
	{
		attack_Failed_event = 0,
		defence_event = 1,
		building_Damaged_event = 2,
		building_Demolished_event = 3,
		building_Destroyed_event = 4,
		building_EfficiencyDown_event = 5,
		building_Idle_event = 6,
		building_Offline_event = 7,
		building_Ready_event = 8,
		building_Repaired_event = 9,
		colony_Empty_event = 10,
		colony_Failed_event = 11,
		colony_HalfEmpty_event = 12,
		colony_NearEmpty_event = 13,
		colony_Success_event = 14,
		enemy_Destroyed_event = 15,
		enemy_TakingDamage_event = 16,
		intel_Gained_event = 17,
		intel_Lost_event = 18,
		maining_event = 19,
		morale_Negative_event = 20,
		morale_Positive_event = 21,
		planet_Empty_event = 22,
		planet_HalfEmpty_event = 23,
		planet_NearEmpty_event = 24,
		population_DangerouslyLow_event = 25,
		population_Low_event = 26,
		population_Max_event = 27,
		project_Ready_event = 28,
		project_SlotGained_event = 29,
		project_SlotLost_event = 30,
		research_NotSelected_event = 31,
		research_Ready_event = 32,
		upgrade_event = 33,
		tutorial_event = 34,
		_NO_ICON = 35
	}
	
	protected void InitEvent (EventSubCategory _subCat, string _eventName, string _eventDescription, EventIconType _iconType, Color _eventIconColor, int _turnsActive)
	{
		m_eventName = _eventName;
		m_eventDescription = _eventDescription;
		m_eventIcon = _iconType;
		m_eventIconColor = _eventIconColor;
		
		m_subCategory = _subCat;
		
		// In OverView one extra turn is added first, so an input of 3 becomes 4 and an input of -1
		// becomes 0 and takes the one-turn branch.
		if (GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.OverView)
		{
			_turnsActive++;
		}
		
		// Example at round 10: 3 gives dismiss turn 13; 0 or any negative other than -1 gives 11;
		// -1 gives -1.
		if (_turnsActive != -1)
		{
			if (_turnsActive > 0)
			{
				m_EventCreationTurn = GameManager.GetCurrentGameManager.GetCurrentGameRound();
				m_EventDismissTurn = m_EventCreationTurn + _turnsActive;
			}
			else
			{
				m_EventCreationTurn = GameManager.GetCurrentGameManager.GetCurrentGameRound();
				m_EventDismissTurn = m_EventCreationTurn + 1;
			}
		}
		else
		{
			m_EventCreationTurn = GameManager.GetCurrentGameManager.GetCurrentGameRound();
			m_EventDismissTurn = -1;
		}
	}
	
	public virtual void ActivateEvent()
	{
	}
	
	public void DismissEvent()
	{
		m_eventDismissed = true;
	}
	
	public string GetEventName()
	{
		return m_eventName;
	}
	
	public string GetEventDescription()
	{
		return m_eventDescription;
	}
	
	public EventType GetEventType()
	{
		return m_type;
	}
	
	public bool GetIsEventDismissed()
	{
		return m_eventDismissed;
	}
	
	public EventIconType GetEventIconType()
	{
		return m_eventIcon;
	}
	
	public Color GetEventIconColor()
	{
		return m_eventIconColor;
	}
	
	public int GetEventCreationTurn()
	{
		return m_EventCreationTurn;
	}
	
	public int GetEventDismissTurn()
	{
		return m_EventDismissTurn;
	}
	
	public EventSubCategory GetEventSubCategory()
	{
		return m_subCategory;
	}
	
}
