using UnityEngine;

/// <summary>
/// One row in the event log; it shows an event, and clicking opens or dismisses it.
/// </summary>
public class EventLogButton : MonoBehaviour 
{
	public UISprite CloseEventButton;

	private GameObject m_event;
	private Vector3 eventButtonStartingPos;
	private Color m_highlightColor;
	private Color m_normalColor;

	/// <summary>
	/// On start called, assign all the info that has been sent to this.
	/// </summary>
	private void Start()
	{
		// AddEventType must run before Start, because initialising reads m_event and throws if it
		// is null.
		initEventLogContent();
	}

	/// <summary>
	/// Inits the content.
	/// </summary>
	private void initEventLogContent()
	{
		m_normalColor = m_event.GetComponent<EventLog_BaseEvent>().GetEventIconColor();
		// The highlight is the base color raised by 0.25 per channel; e.g. (0.5, 0.2, 0.9) becomes
		// (0.75, 0.45, 1.15), with no clamping.
		m_highlightColor = new Color( (m_event.GetComponent<EventLog_BaseEvent>().GetEventIconColor().r)+0.25f, 
		                              (m_event.GetComponent<EventLog_BaseEvent>().GetEventIconColor().g)+0.25f, 
		                              (m_event.GetComponent<EventLog_BaseEvent>().GetEventIconColor().b)+0.25f);

		gameObject.GetComponentInChildren<EventName>().SetEventName(m_event.GetComponent<EventLog_BaseEvent>().GetEventName());
		gameObject.GetComponentInChildren<EventlogType>().SetEventTypeIcon(m_event.GetComponent<EventLog_BaseEvent>().GetEventIconType().ToString());
		gameObject.GetComponentInChildren<EventBackgroundColor>().SetEventColor(m_normalColor);
	}
	
	/// <summary>
	/// Hover...
	/// </summary>
	/// <param name='hover'>
	/// return true or false
	/// </param>
	private void OnHover(bool hover)
	{
		if (hover)
		{
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_event.GetComponent<EventLog_BaseEvent>().GetEventDescription());
			gameObject.GetComponentInChildren<EventBackgroundColor>().SetEventColor(m_highlightColor);
			CloseEventButton.alpha = 1.0f;
		}
		else
		{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
			gameObject.GetComponentInChildren<EventBackgroundColor>().SetEventColor(m_normalColor);
			CloseEventButton.alpha = 0.0f;
		}
	}

	/// <summary>
	/// Destroys the event log button.
	/// </summary>
	public void DestroyEventLogButton()
	{
		EventButtonCleanUp();
	}
	
	/// <summary>
	/// Sets the event button starting position.
	/// </summary>
	/// <param name='startingPos'>
	/// Starting position.
	/// </param>
	public void SetEventButtonStartingPos(Vector3 startingPos)
	{
		this.eventButtonStartingPos = startingPos;
	}

	/// <summary>
	/// Shows the panel
	/// </summary>
	public void ShowEventLogButton(bool state)
	{
		NGUITools.SetActiveSelf(gameObject, state);
	}

	/// <summary>
	/// Gets the event button starting position.
	/// </summary>
	/// <returns>
	/// The event button starting position.
	/// </returns>
	public Vector3 GetEventButtonStartingPos() 
	{
		return this.eventButtonStartingPos;
	}

	/// <summary>
	/// Adds the type of the event.
	/// </summary>
	/// <param name='_event'>
	/// _event.
	/// </param>
	public void AddEventType( GameObject _event )
	{
		m_event = _event;
	}

	/// <summary>
	/// Deactivates the event.
	/// </summary>
	public void DeActiveEvent()
	{
		m_event.GetComponent<EventLog_BaseEvent>().DismissEvent();
		EventButtonCleanUp();
		// The event is dismissed before this row is destroyed, then the list is asked to rebuild.
		GUI_Manager.GetInstance().ForceEventListUpdate();
	}

	/// <summary>
	/// Handles on click events.
	/// </summary>
	private void OnClick()
	{
		// A left click opens the event and a right click dismisses it.
		if (UICamera.currentTouchID == -1)
		{
			m_event.GetComponent<EventLog_BaseEvent>().ActivateEvent();
		}
		if (UICamera.currentTouchID == -2)
		{
			DeActiveEvent();
		}
	}

	/// <summary>
	/// Events the button clean up.
	/// </summary>
	private void EventButtonCleanUp()
	{
		// Children are destroyed explicitly, though destroying the parent also removes them.
		foreach (Transform child in gameObject.transform)
		{
			Destroy(child.gameObject);
		}
		
		// Destroy takes effect at the end of the frame, so the object remains usable until then.
		Destroy(gameObject);
		GUI_Manager.GetInstance().GetPopSystem().CleanUp();
	}
}
