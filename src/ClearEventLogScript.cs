using UnityEngine;

/// <summary>
/// Button that dismisses every event in the current player's log and then rebuilds the log view.
/// </summary>
public class ClearEventLogScript : MonoBehaviour 
{
	private string m_toolTip = "Dismiss all events";

	/// <summary>
	/// Click...
	/// </summary>
	private void OnClick()
	{
		// Reacts only to left mouse clicks (-1 in NGUI), not other buttons or touches.
		if (UICamera.currentTouchID == -1)
		{
			SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.promt_close);
			// DismissAllEvents is called once for each event in the list; the count is read again
			// on every pass.
			for (int i = 0; i < GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEventLogManager().GetAllEventsList().Count;  i++)
			{
				GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerEventLogManager().DismissAllEvents();
			}
			GUI_Manager.GetInstance().GetEventLogUI().InitEventLog();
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
