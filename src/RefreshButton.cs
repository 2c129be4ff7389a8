/*
 * Prevents overlapping refreshes: a click requests the session list only while no reply is
 * awaited, and Response clears that wait.
 */
using UnityEngine;
public class RefreshButton : MonoBehaviour
{
	public MainLobbyGUI MainLobbyGUI;
	private bool m_waitingResponse;
	
	public void Response()
	{
		// Until this is called, every later click is ignored.
		m_waitingResponse = false;
	}

	void OnClick()
	{
		if (MainLobbyGUI != null && m_waitingResponse == false)
		{
			m_waitingResponse = true;
			MainLobbyGUI.Refresh();
		}
		else
		{
			//Waiting response
		}
	}
}
