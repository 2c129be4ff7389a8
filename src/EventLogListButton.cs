/*
 * Displays one event as a row in the all-events list. A caller assigns the event object, then
 * calls InitEventLogListButton, which reads that object's EventLog_BaseEvent component to fill the
 * child name label, turn label, background and type icon. Hovering shows the event description in
 * the popup and switches the background between a transparent and an opaque version of the icon
 * colour. A click with NGUI's left mouse button (touch ID -1) activates the event.
 */
using UnityEngine;

public class EventLogListButton : MonoBehaviour
{
	private Vector3 m_eventLogListButton;

	private GameObject m_event;

	private Color m_highlightColor;

	private Color m_normalColor;

	/// <summary>
	/// SetEventToButton must be called first, because setButtonContent dereferences m_event.
	/// </summary>
	public void InitEventLogListButton()
	{
		setButtonContent();
	}

	public void SetEventToButton(GameObject targetEvent)
	{
		m_event = targetEvent;
	}

	public void SetEventButtonStartingPos(Vector3 startingPos)
	{
		m_eventLogListButton = startingPos;
	}

	public void ShowEventLogButton(bool state)
	{
		NGUITools.SetActiveSelf(gameObject, state);
	}

	public Vector3 GetEventButtonStartingPos()
	{
		return m_eventLogListButton;
	}

	public void setButtonTurnNumber(int turn)
	{
		base.gameObject.GetComponentInChildren<EventTurnNumber>().SetEventTurnNumber(turn);
	}

	private void setButtonContent()
	{
		// The normal colour is the icon colour with alpha 0, so the background stays invisible
		// until hover applies the full icon colour held in m_highlightColor.
		m_normalColor = new Color(m_event.GetComponent<EventLog_BaseEvent>().GetEventIconColor().r, m_event.GetComponent<EventLog_BaseEvent>().GetEventIconColor().g, m_event.GetComponent<EventLog_BaseEvent>().GetEventIconColor().b, 0f);
		m_highlightColor = m_event.GetComponent<EventLog_BaseEvent>().GetEventIconColor();
		base.gameObject.GetComponentInChildren<EventLogListButtonInfo>().SetEventButtonInfo(m_event.GetComponent<EventLog_BaseEvent>().GetEventName());
		base.gameObject.GetComponentInChildren<EventTurnNumber>().SetEventTurnNumber(m_event.GetComponent<EventLog_BaseEvent>().GetEventCreationTurn());
		base.gameObject.GetComponentInChildren<EventBackgroundColor>().SetEventColor(m_normalColor);
		base.gameObject.GetComponentInChildren<EventlogType>().SetEventTypeIcon(m_event.GetComponent<EventLog_BaseEvent>().GetEventIconType().ToString());
		// SetEventTypeIcon has just moved the icon to (7, -7, 0), and this call overrides that
		// with (18, -18, 0), so the two calls must stay in this order.
		base.gameObject.GetComponentInChildren<EventlogType>().SetIconPlacement(new Vector3(18f, -18f, 0f));
	}

	private void OnClick()
	{
		// Only touch ID -1 activates the event; other mouse buttons and touches do nothing here.
		if (UICamera.currentTouchID == -1)
		{
			m_event.GetComponent<EventLog_BaseEvent>().ActivateEvent();
		}
	}

	private void OnHover(bool hover)
	{
		if (hover)
		{
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_event.GetComponent<EventLog_BaseEvent>().GetEventDescription());
			base.gameObject.GetComponentInChildren<EventBackgroundColor>().SetEventColor(m_highlightColor);
		}
		else
		{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
			base.gameObject.GetComponentInChildren<EventBackgroundColor>().SetEventColor(m_normalColor);
		}
	}
}
