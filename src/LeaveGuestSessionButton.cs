/*
 * Leaves a guest session when pressed. The button disables itself once the lobby reports that
 * waiting for game start has begun. When pressed it leaves the lobby, greys itself out, clears the
 * lobby references in the transition storage, and loads the configured scene after three seconds.
 */
using UnityEngine;

public class LeaveGuestSessionButton : MonoBehaviour
{
	public GuestLobbyGUI GuestLobbyGUI;
	public string SceneToLoadOnClick;
	
	private float m_timer;
	private bool startTimer;

	void Start () 
	{
		GuestLobbyGUI.WaitingForGameStartStarted += disableButton;
	}
	
	public void Return()
	{
		// Return is the keyboard path. It ignores the press while the UIButton is disabled, the
		// same as a click would.
		if (!gameObject.GetComponent<UIButton>().isEnabled)
		{
			return;
		}
		OnClick();
	}
	
	private void OnClick()
	{
		GuestLobbyGUI.LeaveLobby();
		
		startTimer = true;
		GuestLobbyGUI.WaitingForGameStartStarted -= disableButton;
		gameObject.GetComponent<BoxCollider>().enabled = false;
		gameObject.GetComponent<UIButton>().UpdateColor(false, true);
		LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.SendMessage("Leaving session...");
	}
	
	void Update()
	{
		if(startTimer)
		{
			// Adds up elapsed seconds. At 60 frames per second the 3-second limit is reached after
			// about 180 frames.
			m_timer += 1f * Time.deltaTime;
			
			GameObject lobbyTransitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		
			if (lobbyTransitionStorage != null)
			{
				SceneTransitionStorage transition = lobbyTransitionStorage.GetComponent<SceneTransitionStorage>();
			
				// These references are cleared on every frame while the timer runs, not just once.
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
		Application.LoadLevel(SceneToLoadOnClick);
	}
	
	private void disableButton(System.Object guestLobby, System.EventArgs arguments)
	{
		UIButton button = gameObject.GetComponent<UIButton>();
		button.isEnabled = false;
	}
}
