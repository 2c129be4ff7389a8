/*
 * Leave button for an online host. It closes the hosted lobby, disables and greys itself, and
 * shows a leaving message. Each frame it then clears the lobby references in the transition
 * storage and loads the online main lobby once three seconds have passed. Unlike the guest
 * version, Return always acts and no lobby event disables the button.
 */
using UnityEngine;

public class LeaveOnlineHostSessionButton : MonoBehaviour
{
	public OnlineHostLobbyGUI OnlineHostLobby;
	private float m_timer;
	private bool startTimer;
	
	public void Return()
	{
		OnClick();
	}
	
	private void OnClick()
	{
		OnlineHostLobby.CloseLobby();
		startTimer = true;
		gameObject.GetComponent<BoxCollider>().enabled = false;
		gameObject.GetComponent<UIButton>().UpdateColor(false, true);
		LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.SendMessage("Leaving session...");
	}
	
	void Update()
	{
		if(startTimer)
		{
			m_timer += 1f * Time.deltaTime;
			
			GameObject lobbyTransitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		
			if (lobbyTransitionStorage != null)
			{
				SceneTransitionStorage transition = lobbyTransitionStorage.GetComponent<SceneTransitionStorage>();
			
				transition.MainLobby = null;
				transition.SessionLobby = null;
			}
		
			if (m_timer >= 3f)
			{
				Back();	
			}
		}
	}
	
	void Back()
	{	
		Application.LoadLevel("OnlineMainLobby");
	}
}
