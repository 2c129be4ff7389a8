/*
 * Guest side of an online session lobby. Start takes the SessionLobby from the transition storage
 * when it is an OnlineGuestLobby and subscribes to session close and solar system settings
 * arrival. Update drives the connection. When the settings arrive, startGame builds the gameplay
 * networking objects, copies the received rule data and player lists into the storage, and loads
 * GameScene. Leaving the lobby and quitting both leave the session, close the lobby and shut down
 * the stored main lobby.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;
using LobbySolarsystemGeneration;

public class OnlineGuestLobbyGUI : GuestLobbyGUI
{
	private OnlineGuestLobby m_lobby;
	private SceneTransitionStorage m_transition;

	void Start()
	{
		m_lobby = null;
		GameObject _transitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		m_transition = _transitionStorage.GetComponent<SceneTransitionStorage>();

		// If the stored lobby is any other type, m_lobby stays null and neither handler is
		// subscribed.
		if(m_transition.SessionLobby is OnlineGuestLobby)
		{
			m_lobby = (OnlineGuestLobby)m_transition.SessionLobby;
			m_lobby.SessionClosed += new MultiplayerLobbyEventHandler(this.closeLobby);
			m_lobby.SolarSystemSettingsReceived += new SolarSystemGenerationEventHandler(this.startGame);
		}
	}
	
	void Update()
	{
		m_lobby.MaintainConnection(Time.deltaTime);
	}

	private void startWaitingForSolarSystemGeneration(SessionLobby guestLobby)
	{
		raiseStartWaitStartedEvent();
	}

	public void sendChatMessageToServer(string _message)
	{
		m_lobby.SendChatMessage(_message);
	}

	private void startGame(LobbySceneTransition settings)
	{
		// The collection owns the ID store, and both the builder and the server returned by
		// StartGame are tied to that same collection.
		IDStore _idStore = new IDStore();
		ServerBuildingCollection _serverBuildings = new ServerBuildingCollection(_idStore);
		BuildingBuilder _buildingBuilder = new BuildingBuilder(_serverBuildings);
		GameplayServer _server = m_lobby.StartGame(_serverBuildings);
		
		List<MultiplayerPlayer> _allPlayers = m_lobby.Session.Players;
		List<MultiplayerPlayer> _localPlayers = new List<MultiplayerPlayer>();
		_localPlayers.Add(m_lobby.LocalPlayer);
		// Remote players are all players whose id differs from the local one; for example, with
		// players 1 (local), 2 and 3, the remote list holds 2 and 3, and the local list holds only
		// 1.
		List<MultiplayerPlayer> _remotePlayers = _allPlayers.FindAll(delegate(MultiplayerPlayer _player) { return _player.PlayerId != m_lobby.LocalPlayer.PlayerId; } );

		// The storage outlives the scene load, so GameScene reads everything assigned to it here.
		m_transition.GameplayNetworking = new NetworkMultiplayer(_server, _buildingBuilder, _serverBuildings);

		// Each rule field is copied one to one from the LobbySceneTransition received from the
		// host.
		m_transition.solarSystemSettings = settings.solarSystemSettings;
		m_transition.playerStartValues = settings.playerStartValues;
		m_transition.buildingValues = settings.buildingValues;
		m_transition.techTreeNodes = settings.techTreeNodes;
		m_transition.cityValues = settings.cityValues;
		m_transition.townValues = settings.townValues;
		m_transition.projectileValues = settings.projectileValues;
		m_transition.projectValues = settings.projectValues;
		m_transition.upgradeNodes = settings.upgradeNodes;

		m_transition.Builder = _buildingBuilder;
		m_transition.Players = _allPlayers;
		m_transition.LocalPlayers = _localPlayers;
		m_transition.RemotePlayers = _remotePlayers;

		Debug.Log("Local player ID: " + m_lobby.LocalPlayer.PlayerId.ToString() + ".");
		Application.LoadLevel("GameScene");
	}
	
	private void closeLobby(SessionLobby lobby)
	{
		// This only drops the close subscription; the settings handler stays subscribed.
		m_lobby.SessionClosed -= new MultiplayerLobbyEventHandler(this.closeLobby);
	}
	
	public override void LeaveLobby()
	{
		// Leaving uses the same teardown as quitting.
		OnApplicationQuit();
	}

	private void OnApplicationQuit()
	{
		// The session is left before the lobby is closed, and the shared main lobby is shut down
		// afterwards if the storage is found.
		m_lobby.LeaveSession();
		m_lobby.CloseLobby();
		
		GameObject _transitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		if (_transitionStorage != null)
		{
			SceneTransitionStorage _storageScript = _transitionStorage.GetComponent<SceneTransitionStorage>();
			_storageScript.MainLobby.Shutdown();
		}
	}
}
