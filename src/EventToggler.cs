/*
 * Acts as the show/hide button for the event log. Each click plays the UI select sound, flips a
 * flag that starts true, tells the parent's EventLogUIScript to clear or rebuild the log, and
 * swaps the arrow sprite. Hovering shows a fixed tooltip through the popup system.
 */
using UnityEngine;

public class EventToggler : MonoBehaviour
{
	private UISprite m_eventToggleStateIcon;

	private bool m_toggleState = true;

	private string open = "arrow_left";

	private string closed = "arrow_right";

	private string m_toolTip = "Show/Hide Eventlog";

	private void Awake()
	{
		m_eventToggleStateIcon = GetComponent<UISprite>();
		m_eventToggleStateIcon.spriteName = open;
	}

	private void OnClick()
	{
		SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
		ToggleState();
	}

	public bool GetToggleState()
	{
		return m_toggleState;
	}

	public void ToggleState()
	{
		m_toggleState = !m_toggleState;
		// The flag is flipped before this call because InitEventLog reads GetToggleState and
		// rebuilds only while it is true.
		base.transform.parent.gameObject.GetComponent<EventLogUIScript>().ToggleEventLogVisibility(m_toggleState);
		if (m_toggleState)
		{
			m_eventToggleStateIcon.spriteName = open;
		}
		else
		{
			m_eventToggleStateIcon.spriteName = closed;
		}
	}

	private void OnHover(bool hover)
	{
		if (hover)
		{
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip);
		}
		else
		{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
