/*
 * Fills the all-events window. InitEventWikia makes sure the button list exists, creates a grid
 * from the EventGrid prefab under EventListParent, then adds one SimpleEventButtonPrefab per event
 * of the current player, dismissed ones included. Each button is given its event before
 * InitEventLogListButton, which reads that event to fill the row.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventWikia : MonoBehaviour
{
	public GameObject SimpleEventButtonPrefab;

	public GameObject EventListParent;

	public GameObject EventGrid;

	private GameObject m_eventGrid;

	private List<GameObject> m_AllEventsButtonList;

	public void InitEventWikia()
	{
		// The list is created lazily, so repeated calls reuse it.
		if (m_AllEventsButtonList == null)
		{
			m_AllEventsButtonList = new List<GameObject>();
		}
		removeOldEvents();
		createEventGrid();
		createAllEvents();
	}

	private void createEventGrid()
	{
		GameObject gameObject = NGUITools.AddChild(EventListParent, EventGrid);
		gameObject.name = "eventGrid";
		gameObject.transform.localPosition = new Vector3(10f, -55f, -1f);
		m_eventGrid = gameObject;
	}

	private void createAllEvents()
	{
		// Clearing only drops the references kept from an earlier call; it destroys no objects.
		m_AllEventsButtonList.Clear();
		for (int i = 0; i < GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEventLogManager()
			.GetAllEventsList()
			.Count; i++)
		{
			GameObject gameObject = NGUITools.AddChild(m_eventGrid, SimpleEventButtonPrefab);
			// SetEventToButton has to run before InitEventLogListButton, which reads the assigned
			// event.
			gameObject.GetComponent<EventLogListButton>().SetEventToButton(GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEventLogManager()
				.GetAllEventsList()[i]);
			gameObject.GetComponent<EventLogListButton>().InitEventLogListButton();
			m_AllEventsButtonList.Add(gameObject);
		}
	}

	private void removeOldEvents()
	{
	}
}
