using UnityEngine;
using Interplanetary;

/// <summary>
/// GUI for the LAN main lobby, for browsing, joining and creating game sessions.
/// </summary>
public class MainLANLobbyGUI : MainLobbyGUI
{
	void Awake()
	{
		GameObject lobbyTransitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		
		// Prevents the loss of reference between the referredObject and the transitionObject,
		// if one comes from another scene and the latter doesn't.
		if (lobbyTransitionStorage == null) 
		{
			// The storage object is made here when none exists, so the lines below can always read
			// it.
			Instantiate(TransitionStoragePrefab);
			lobbyTransitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		}
	
		SceneTransitionStorage transition = lobbyTransitionStorage.GetComponent<SceneTransitionStorage>();
		
		m_lobby = transition.MainLobby;
		
		// A lobby of any other type, or none, is replaced by a new LAN lobby stored for later
		// scenes.
		if (m_lobby == null || !(m_lobby is LANMainLobby))
		{
			// Used only when no version label is found.
			string version = "X.Y.Z";
			GameObject versionLabel = GameObject.FindWithTag("VersionNumber");
			if (versionLabel != null)
			{
				VersionLabel LobbyVersion = versionLabel.GetComponent<VersionLabel>();
				if (LobbyVersion != null)
				{
					version = LobbyVersion.GameVersion;	
				}
			}
			
			m_lobby = new LANMainLobby(version);
			transition.MainLobby = m_lobby;
		}
		
		// Handlers are added on every Awake and removed in OnDisable, so each load subscribes
		// once.
		m_lobby.NewSessionOpened += handleNewSessionLobby;
		m_lobby.SessionStarted += handleSessionStarting;
		m_lobby.SessionClosed += handleSessionClosing;
		
		m_lobby.Connect();
	}
	
	void OnDisable()
	{
		unsubscribeFromEvents();
	}
	
	void OnApplicationQuit()
	{
		m_lobby.Shutdown();
	}
}
