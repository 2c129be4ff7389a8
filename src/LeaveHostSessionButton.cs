/*
 * Closes the hosted LAN lobby and loads the LAN main lobby scene at once, with no delay.
 */
using UnityEngine;

public class LeaveHostSessionButton : MonoBehaviour
{
	public LANHostLobbyGUI LANHostLobby;
	
	public void Return()
	{
		OnClick();
	}
	
	private void OnClick()
	{
		LANHostLobby.CloseLobby();
		Application.LoadLevel("LANMainLobby");
	}
}
