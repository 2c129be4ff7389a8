/*
 * Connects a guest to the LAN session lobby stored in the scene-transition object, reacts to that
 * lobby's network events, and fills the transition storage before the game scene loads. Start
 * subscribes four handlers to the lobby. The host sends a start signal, then the generation
 * settings, and then the all-ready notice. That notice calls startGame, which builds the gameplay
 * networking and loads the game scene. The settings it relies on were copied into storage by the
 * earlier handler. A closed session removes the same four handlers and returns to the LAN main
 * lobby.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

public class LANGuestLobbyGUI : GuestLobbyGUI
{
	private LANGuestLobby m_lobby = null;
	private SceneTransitionStorage m_transition;

	void Start () 
	{
		m_lobby = null;
		
		GameObject lobbyTransitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		m_transition = lobbyTransitionStorage.GetComponent<SceneTransitionStorage>();
		
		// Handlers are wired only when the stored lobby is a LAN guest lobby; for any other lobby
		// type m_lobby stays null.
		if (m_transition.SessionLobby is LANGuestLobby)
		{
			Debug.Log("Assigning GuestLobbyGUI m_lobby.");
			m_lobby = (LANGuestLobby)m_transition.SessionLobby;
			m_lobby.StartSignalReceived += startWaitingForSolarSystemGeneration;
			m_lobby.SolarSystemSettingsReceived += setSolarSystemGenerationSettings;
			m_lobby.AllPlayersReady += startGame;
			m_lobby.SessionClosed += closeLobby;
		}
	}
	
	// Continuously maintain network connection and handle incoming packets on update loop.
	void Update () 
	{
		m_lobby.MaintainConnection(Time.deltaTime);
	}
	
	private void startWaitingForSolarSystemGeneration(SessionLobby guestLobby)
	{
		Debug.Log("Start signal received from the host, starting to wait for solar system generation and other procedures.");
		raiseStartWaitStartedEvent();
	}
	
	private void setSolarSystemGenerationSettings(LobbySceneTransition settings)
	{
		// Each value from the host's packet goes into the shared storage, so the game scene can
		// read it after the load.
		m_transition.solarSystemSettings = settings.solarSystemSettings;
		m_transition.playerStartValues = settings.playerStartValues;
		m_transition.buildingValues = settings.buildingValues;
		m_transition.techTreeNodes = settings.techTreeNodes;
		m_transition.cityValues = settings.cityValues;
		m_transition.townValues = settings.townValues;
		m_transition.projectileValues = settings.projectileValues;
		m_transition.projectValues = settings.projectValues;
		m_transition.upgradeNodes = settings.upgradeNodes;
	}
	
	private void startGame()
	{
		IDStore idStore = new IDStore();
		ServerBuildingCollection serverBuildings = new ServerBuildingCollection(idStore);
		BuildingBuilder builder = new BuildingBuilder(serverBuildings);
		GameplayServer network = m_lobby.StartGame(serverBuildings);
		
		// localPlayerList holds only this machine's player, and gamePlayerList holds every session
		// player with a different id. With players A, B and C and B local, the remote list is A
		// and C.
		List<MultiplayerPlayer> playerList = m_lobby.Session.Players;
		
		List<MultiplayerPlayer> localPlayerList = new List<MultiplayerPlayer>();
		localPlayerList.Add(m_lobby.LocalPlayer);
		
		List<MultiplayerPlayer> gamePlayerList = playerList.FindAll(_player => _player.PlayerId != m_lobby.LocalPlayer.PlayerId);
		
		// The networking object and the builder share one serverBuildings collection, which is
		// backed by a single IDStore.
		m_transition.GameplayNetworking = new NetworkMultiplayer(network, builder, serverBuildings);
		m_transition.Builder = builder;
		m_transition.Players = playerList;
		m_transition.LocalPlayers = localPlayerList;
		m_transition.RemotePlayers = gamePlayerList;
		
		Debug.Log("Local player ID: " + m_lobby.LocalPlayer.PlayerId.ToString() + ".");
		
		Application.LoadLevel("GameScene");
	}
	
	private void closeLobby(SessionLobby lobby)
	{
		// Removes every handler added in Start before the scene changes.
		m_lobby.StartSignalReceived -= startWaitingForSolarSystemGeneration;
		m_lobby.SolarSystemSettingsReceived -= setSolarSystemGenerationSettings;
		m_lobby.AllPlayersReady -= startGame;
		m_lobby.SessionClosed -= closeLobby;
		
		Application.LoadLevel("LANMainLobby");
	}
	
	public override void LeaveLobby()
	{
		m_lobby.LeaveSession();
	}
	
	void OnApplicationQuit()
	{
		m_lobby.LeaveSession();
		
		// lobbyTransitionStorage could have destroyed itself, check for null reference.
		GameObject lobbyTransitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		
		if (lobbyTransitionStorage != null)
		{
			SceneTransitionStorage transition = lobbyTransitionStorage.GetComponent<SceneTransitionStorage>();
			transition.MainLobby.Shutdown();
		}
	}
}
