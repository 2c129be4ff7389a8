/*
 * Opens and closes the all-events window. A left click flips the visibility flag and either
 * instantiates AllEventsPrefab under EventParent and fills it, or destroys the open copy; a right
 * click always closes it. The window sits on the right when the sibling event log is hidden or
 * empty, and on the left when the log shows buttons. The icon's alpha is 1 while m_hasNewItems is
 * true and 0.5 otherwise, and other scripts call TogglePlacement, CloseEventWikia and
 * EventWikiHotSeatStateReset to rebuild or close the window.
 */
using UnityEngine;

public class EventWikiToggler : MonoBehaviour
{
	public GameObject AllEventsPrefab;

	public GameObject EventParent;

	public GameObject AllEventsSliderBar;

	private UISprite m_eventPediaIcon;

	private Color m_normalStateColor = new Color(1f, 1f, 1f, 0.5f);

	private Color m_newItemsColor = new Color(1f, 1f, 1f, 1f);

	private bool m_hasNewItems;

	private bool m_isVisible;

	private Vector3 m_logPlaceRight = new Vector3(-225f, 550f, 0f);

	private Vector3 m_logPlaceLeft = new Vector3(-460f, 550f, 0f);

	private string m_toolTip = "You can view and check all your past events from here";

	private void Awake()
	{
		m_eventPediaIcon = GetComponent<UISprite>();
		m_eventPediaIcon.color = m_normalStateColor;
	}

	private void OnClick()
	{
		SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
		if (UICamera.currentTouchID == -1)
		{
			// m_hasNewItems flips together with m_isVisible, so the icon brightness changes with
			// each left click.
			m_hasNewItems = !m_hasNewItems;
			m_isVisible = !m_isVisible;
			if (m_isVisible)
			{
				GameObject gameObject = NGUITools.AddChild(EventParent, AllEventsPrefab);
				// Placement rule: with the log open and 0 buttons, or with the log closed, the
				// window goes to m_logPlaceRight (-225, 550); with the log open and showing
				// buttons it goes to m_logPlaceLeft (-460, 550).
				if (base.transform.parent.GetComponentInChildren<EventToggler>().GetToggleState())
				{
					if (base.transform.parent.GetComponent<EventLogUIScript>().GetEventLogCount() == 0)
					{
						gameObject.transform.localPosition = m_logPlaceRight;
					}
					else
					{
						gameObject.transform.localPosition = m_logPlaceLeft;
					}
				}
				else
				{
					gameObject.transform.localPosition = m_logPlaceRight;
				}
				gameObject.GetComponent<EventWikia>().InitEventWikia();
			}
			else
			{
				ClearOldLog();
			}
		}
		// Touch ID -2 is NGUI's right mouse button. It closes the window and resets both flags,
		// whatever their state.
		if (UICamera.currentTouchID == -2)
		{
			ClearOldLog();
			m_hasNewItems = false;
			m_isVisible = false;
		}
		// Runs after every click, so the icon colour is refreshed whichever button was used.
		SetPediaState(m_hasNewItems);
	}

	/// <summary>
	/// Uses the same placement rule as a left click and always creates a new window;
	/// TogglePlacement clears the old one before calling it.
	/// </summary>
	private void UpdatePlacement()
	{
		GameObject gameObject = NGUITools.AddChild(EventParent, AllEventsPrefab);
		if (base.transform.parent.GetComponentInChildren<EventToggler>().GetToggleState())
		{
			if (base.transform.parent.GetComponent<EventLogUIScript>().GetEventLogCount() == 0)
			{
				gameObject.transform.localPosition = m_logPlaceRight;
			}
			else
			{
				gameObject.transform.localPosition = m_logPlaceLeft;
			}
		}
		else
		{
			gameObject.transform.localPosition = m_logPlaceRight;
		}
		gameObject.GetComponent<EventWikia>().InitEventWikia();
	}

	/// <summary>
	/// Closes the window and marks it hidden, but leaves m_hasNewItems and the icon colour
	/// unchanged.
	/// </summary>
	public void EventWikiHotSeatStateReset()
	{
		ClearOldLog();
		m_isVisible = false;
	}

	public bool GetEventWikiaState()
	{
		return m_isVisible;
	}

	public void TogglePlacement()
	{
		ClearOldLog();
		UpdatePlacement();
	}

	public void CloseEventWikia()
	{
		ClearOldLog();
		m_hasNewItems = false;
		m_isVisible = false;
		SetPediaState(m_hasNewItems);
	}

	public void SetPediaState(bool state)
	{
		if (m_hasNewItems)
		{
			m_eventPediaIcon.color = m_newItemsColor;
		}
		else
		{
			m_eventPediaIcon.color = m_normalStateColor;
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

	/// <summary>
	/// Destroys every child of this object's parent that has an EventWikia component.
	/// Object.Destroy takes effect at the end of the frame, so the old window still exists while a
	/// new one is created in the same call.
	/// </summary>
	private void ClearOldLog()
	{
		foreach (Transform item in base.transform.parent)
		{
			if ((bool)item.GetComponent<EventWikia>())
			{
				Object.Destroy(item.gameObject);
			}
		}
	}
}
