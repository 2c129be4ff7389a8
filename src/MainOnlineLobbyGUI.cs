/*
 * Online lobby screen. Awake finds the tagged transition storage, creating it from the prefab if
 * needed, and reuses the stored MainLobby when it is an OnlineMainLobby. Otherwise it builds and
 * connects a new OnlineMainLobby and stores it there. It then subscribes to the lobby's events. A
 * session list update is turned into an opened event for each available session, and a list clear
 * into a closed event for each; OnDisable removes every subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary.Internal;
using Interplanetary;

public class MainOnlineLobbyGUI : MainLobbyGUI
{
	private void Awake()
	{
		Debug.Log("MainOnlineLobbyGUI: Initialization");
		InitiateOnlineLobby();
	}
	
	private void InitiateOnlineLobby()
	{
		GameObject _transitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		if (_transitionStorage == null)
		{
			// The new instance is found again by tag, so the prefab must carry the
			// LobbyTransitionStorage tag, or GetComponent below is called on null.
			Instantiate(TransitionStoragePrefab);
			_transitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		}
		SceneTransitionStorage _storageScript = _transitionStorage.GetComponent<SceneTransitionStorage>();
		m_lobby = _storageScript.MainLobby;
		// Reusing the stored lobby keeps one connection across scene loads, because the storage
		// object survives loads.
		if(m_lobby == null || !(m_lobby is OnlineMainLobby))
		{
			// This version string is used when no VersionNumber-tagged object or VersionLabel
			// component exists.
			string _gameVersion = "X.Y.Z";
			GameObject _versionObject = GameObject.FindWithTag("VersionNumber");
			if (_versionObject != null)
			{
				VersionLabel _versionNumber = _versionObject.GetComponent<VersionLabel>();
				if (_versionNumber != null)
				{
					_gameVersion = _versionNumber.GameVersion;
				}
			}
			m_lobby = new OnlineMainLobby(_gameVersion);
			_storageScript.MainLobby = m_lobby;
			// The new lobby is stored before Connect, so later scenes find it even though
			// connecting happens here.
			m_lobby.Connect();
		}
		m_lobby.SessionListUpdated += new NetworkEventHandler(this.refreshSessionList);
		m_lobby.SessionListCleared += new NetworkEventHandler(this.clearSessionList);
		m_lobby.NewSessionOpened += new MultiplayerLobbyEventHandler(this.handleNewSessionLobby);
		m_lobby.SessionStarted += new MultiplayerLobbyEventHandler (this.handleSessionStarting);
		// These five subscriptions are made on every Awake and are matched by the removals in
		// OnDisable.
		m_lobby.SessionClosed += new MultiplayerLobbyEventHandler(this.handleSessionClosing);
	}
	
	private void OnDisable()
	{
		m_lobby.SessionListUpdated -= new NetworkEventHandler(this.refreshSessionList);
		m_lobby.SessionListCleared -= new NetworkEventHandler(this.clearSessionList);
		unsubscribeFromEvents();
	}
	
	private void refreshSessionList()
	{
		List<GameSession> sessions = m_lobby.AvailableSessions;
		foreach (GameSession session in sessions)
		{
			raiseSessionOpenedEvent(session);
		}
	}
	
	private void clearSessionList()
	{
		List<GameSession> sessions = m_lobby.AvailableSessions;
		foreach (GameSession session in sessions)
		{
			raiseSessionClosedEvent(session);
		}
	}

	private void OnApplicationQuit()
	{
		// The shared lobby is shut down on quit whether it was created here or reused.
		m_lobby.Shutdown();
	}
}
