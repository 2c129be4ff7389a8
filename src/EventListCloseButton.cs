using UnityEngine;

/// <summary>
/// Button that closes the full event list view.
/// </summary>
public class EventListCloseButton : MonoBehaviour 
{
	// Tool tip...
	private string m_toolTip = "Close event log";

	/// <summary>
	/// Click...
	/// </summary>
	private void OnClick()
	{
		// The sound plays for any click, even one that does not close the list.
		SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.promt_close);

		// NGUI gives -1 for a left click and -2 for a right click; either one closes the list.
		if (UICamera.currentTouchID == -1 || UICamera.currentTouchID == -2)
		{
			GUI_Manager.GetInstance().GetEventLogUI().GetAllEventsSystem().CloseEventWikia();
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}

	/// <summary>
	/// Hover...
	/// </summary>
	/// <param name='hover'>
	/// Return true or false.
	/// </param>
	private void OnHover(bool hover)
	{
		if (hover)
		{
			// Pass in the text you want in the tool tap alv
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip);
		}
		else
		{
			// Tool tip destruction
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
