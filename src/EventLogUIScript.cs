/*
 * Builds the event log panel from the current player's events that are not dismissed. On each
 * game-manager GUI update, or when the log is shown, InitEventLog destroys the previous grid,
 * instantiates a new grid under EventLogPanelParent, adds one eventLogPrefab child per undismissed
 * event and asks the UIGrid to reposition. m_eventLogPanel and m_eventButtonList hold the current
 * grid and its buttons and are rebuilt together. When the all-events window is open, it is
 * recreated so that its position follows whether the log has buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventLogUIScript : MonoBehaviour
{
	public GameObject eventLogPrefab;

	public GameObject EventSliderBar;

	public GameObject EventLogPanel;

	public GameObject EventLogPanelParent;

	private GameObject m_eventLogPanel;

	private List<GameObject> m_eventButtonList;

	private void Awake()
	{
		m_eventButtonList = new List<GameObject>();
		// Every EVENT_EventGuiUpdate raised by the game manager rebuilds the log through
		// InitEventLog.
		GameManager.GetCurrentGameManager.EVENT_EventGuiUpdate += GetCurrentGameManager_EVENT_EventGuiUpdate;
	}

	private void GetCurrentGameManager_EVENT_EventGuiUpdate()
	{
		InitEventLog();
	}

	public EventLogUIScript GetEventLogSystem()
	{
		return gameObject.GetComponent<EventLogUIScript>();
	}

	public EventWikiToggler GetAllEventsSystem()
	{
		return gameObject.GetComponentInChildren<EventWikiToggler>();
	}

	public void InitEventLog()
	{
		// Returns early when there is no child EventToggler, which also skips the wiki
		// repositioning below.
		if (!(gameObject.GetComponentInChildren<EventToggler>() != null))
		{
			return;
		}
		// Rebuilds only while the log is toggled open. The order matters: the old grid goes first,
		// the new grid must exist before buttons are parented to it, and repositioning runs once
		// they are its children.
		if (gameObject.GetComponentInChildren<EventToggler>().GetToggleState())
		{
			emptyOldEvents();
			createEventGrid();
			generateEventButtons();
			UpdateEventLogGrid();
			gameObject.GetComponentInChildren<UIDraggablePanel>().ResetPosition();
		}
		// When the all-events window is open, TogglePlacement recreates it so it picks left or
		// right placement from the new button count.
		if (gameObject.GetComponentInChildren<EventWikiToggler>().GetEventWikiaState())
		{
			gameObject.GetComponentInChildren<EventWikiToggler>().TogglePlacement();
		}
	}

	public int GetEventLogCount()
	{
		return m_eventButtonList.Count;
	}

	public void UpdateEventLogGrid()
	{
		// repositionNow asks NGUI's UIGrid to lay out its children on its next update rather than
		// at once.
		m_eventLogPanel.GetComponent<UIGrid>().repositionNow = true;
	}

	public void ClearOldEvents()
	{
		emptyOldEvents();
	}

	/// <summary>
	/// Existing buttons are always cleared first. When visibility is true the log is rebuilt, and
	/// InitEventLog checks the toggler state again.
	/// </summary>
	public void ToggleEventLogVisibility(bool visibility)
	{
		if (m_eventButtonList != null)
		{
			emptyOldEvents();
		}
		if (visibility)
		{
			InitEventLog();
		}
	}

	private void generateEventButtons()
	{
		m_eventButtonList.Clear();
		// Keeps events whose GetIsEventDismissed is false, in list order. For example, events A, B
		// (dismissed) and C give two buttons, named Event0 for A and Event1 for C.
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEventLogManager()
			.GetAllEventsList()
			.Count; i++)
		{
			if (!GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEventLogManager()
				.GetAllEventsList()[i].GetComponent<EventLog_BaseEvent>()
				.GetIsEventDismissed())
			{
				list.Add(GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEventLogManager()
					.GetAllEventsList()[i]);
			}
		}
		for (int j = 0; j < list.Count; j++)
		{
			GameObject gameObject = NGUITools.AddChild(m_eventLogPanel, eventLogPrefab);
			gameObject.GetComponent<EventLogButton>().AddEventType(list[j]);
			// The name uses the index in the filtered list, not in the player's full event list.
			gameObject.name = "Event" + j;
			m_eventButtonList.Add(gameObject);
		}
	}

	private void createEventGrid()
	{
		GameObject gameObject = NGUITools.AddChild(EventLogPanelParent, EventLogPanel);
		gameObject.name = "eventGrid";
		gameObject.transform.localPosition = new Vector3(-40f, 80f, 0f);
		gameObject.GetComponent<UIGrid>().UpToDown = false;
		m_eventLogPanel = gameObject;
	}

	private void UpdateEventLogList()
	{
		m_eventButtonList.Clear();
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEventLogManager()
			.GetAllEventsList()
			.Count; i++)
		{
			if (!GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEventLogManager()
				.GetAllEventsList()[i].GetComponent<EventLog_BaseEvent>()
				.GetIsEventDismissed())
			{
				list.Add(GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEventLogManager()
					.GetAllEventsList()[i]);
			}
		}
	}

	private void emptyOldEvents()
	{
		UpdateEventLogList();
		for (int i = 0; i < m_eventButtonList.Count; i++)
		{
			m_eventButtonList[i].GetComponent<EventLogButton>().DestroyEventLogButton();
		}
		// Destroying the grid also removes the buttons parented under it. The null check covers
		// the first call, made before any grid exists.
		if (m_eventLogPanel != null)
		{
			Object.Destroy(m_eventLogPanel);
		}
		// GetEventLogCount returns 0 from here until the next generateEventButtons.
		m_eventButtonList.Clear();
	}
}
