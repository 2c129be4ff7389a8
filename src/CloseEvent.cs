using UnityEngine;

/// <summary>
/// The X on one event row; it dismisses the event shown by its parent row.
/// </summary>
public class CloseEvent : MonoBehaviour 
{
	private string m_toolTip = "Dismiss the event";

	/// <summary>
	/// On clicking the X, destroy the event
	/// </summary>
	private void OnClick()
	{
		Debug.Log("Event Dismissed");
		// The parent object must have an EventLogButton, otherwise this throws.
		transform.parent.GetComponent<EventLogButton>().DeActiveEvent();
	}

	/// <summary>
	/// Hover on.
	/// </summary>
	/// <param name='hover'>
	/// Returns TRUE .
	/// </param>
	private void OnHover(bool hover)
	{
		if (hover)
		{
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip);
			// The X is visible only while it is hovered.
			gameObject.GetComponent<UISprite>().alpha = 1.0f;
		}
		else
		{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
			gameObject.GetComponent<UISprite>().alpha = 0.0f;
		}
	}
}
