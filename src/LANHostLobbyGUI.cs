/*
 * Runs the host side of a LAN lobby. StartGame builds the gameplay network objects and reads every
 * game-data file. It stores all of this in the transition storage and sends it to the guests.
 * Loading the game scene waits on two flags: m_readyToStart, set by StartGame, and
 * m_allGuestsReady, set by the lobby's AllPlayersReady event. The scene changes when the second of
 * these two arrives. The AllPlayersReady handler is removed on scene change, on quit and on
 * disable.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;
using Interplanetary.Internal;

public class LANHostLobbyGUI : MonoBehaviour
{
	private SceneTransitionStorage m_transition;
	private LANHostLobby m_lobby;
	/// <summary>
	/// Becomes true once StartGame has prepared and sent the start values.
	/// </summary>
	private bool m_readyToStart;
	/// <summary>
	/// Becomes true once the lobby has raised AllPlayersReady, even if the host has not started
	/// yet.
	/// </summary>
	private bool m_allGuestsReady;

	// Use this for initialization
	void Start () 
	{
		m_readyToStart = false;
		m_allGuestsReady = false;
		
		m_lobby = null;
		
		GameObject lobbyTransitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		m_transition = lobbyTransitionStorage.GetComponent<SceneTransitionStorage>();
		
		// For any other lobby type the code only logs an error and leaves m_lobby null.
		if (m_transition.SessionLobby is LANHostLobby)
		{
			m_lobby = (LANHostLobby)m_transition.SessionLobby;
			m_lobby.AllPlayersReady += changeToGameplayScene;
		}
		else
		{
			Debug.LogError("MultiplayerLobbyTransitionStorage.SessionLobby wasn't a LANHostLobby.");
		}
	}

	// Continuously maintain network connection and handle incoming packets on update loop.
	void Update () 
	{
		m_lobby.MaintainConnection(Time.deltaTime);
	}
	
	public void CloseLobby()
	{
		m_lobby.LeaveSession();
	}
	
	public void StartGame()
	{
		IDStore idStore = new IDStore();
		ServerBuildingCollection serverBuildings = new ServerBuildingCollection(idStore);
		BuildingBuilder builder = new BuildingBuilder(serverBuildings);
		GameplayServer network = m_lobby.StartGame(serverBuildings);
		
		m_transition.GameplayNetworking = new NetworkMultiplayer(network, builder, serverBuildings);
		m_transition.Builder = builder;
		
		List<MultiplayerPlayer> playerList = m_lobby.Session.Players;
		
		// The solar system rules are built from the ids of all session players, including the
		// local one.
		List<Identifier> playerIdList = new List<Identifier>();
		
		foreach (MultiplayerPlayer player in playerList)
		{
			playerIdList.Add(player.PlayerId);	
		}
		
		SolarsystemGenerationRules solarSystemSettings = new SolarsystemGenerationRules(playerIdList);
		solarSystemSettings.ReadRulesFromFile(FilePaths.GetPathToDataFile("solar_system_generation_rules.txt"));
		
		PlayerStartValueNode playerStartValues = new PlayerStartValueNode();
		playerStartValues.ReadPlayerStartValues(FilePaths.GetPathToDataFile("player_start_values.txt"));
		
		// Each list is first created empty and then replaced by the list its builder reads from
		// the named data file.
		List<BuildingValueNode> buildingValues = new List<BuildingValueNode>();
		buildingValues = BuildingNodeBuilder.ConstructBuildingNodeList(FilePaths.GetPathToDataFile("building_values.txt"));
		
		List<TechNode> techTreeNodes = new List<TechNode>();
		techTreeNodes = TechNodeBuilder.ConstructNodeList(FilePaths.GetPathToDataFile("tech_tree.txt"));
		
		List<CityValueNode> cityValues = new List<CityValueNode>();
		cityValues = CityNodeBuilder.ConstructCityNodeList(FilePaths.GetPathToDataFile("city_values.txt"));
		
		List<TownValueNode> townValues = new List<TownValueNode>();
		townValues = TownNodeBuilder.ConstructTownNodeList(FilePaths.GetPathToDataFile("town_values.txt"));
		
		List<ProjectileValueNode> projectileValues = new List<ProjectileValueNode>();
		projectileValues = ProjectileNodeBuilder.ConstructProjectileNodeList(FilePaths.GetPathToDataFile("projectile_values.txt"));
		
		List<ProjectNode> projectValues = new List<ProjectNode>();
		projectValues = ProjectNodeBuilder.ConstructProjectNodeList(FilePaths.GetPathToDataFile("projects.txt"));
		
		List<UpgradeNode> upgradeNodes = new List<UpgradeNode>();
		upgradeNodes = UpgradeNodeBuilder.ConstructUpgradeNodeList(FilePaths.GetPathToDataFile("upgrades.txt"));
		
		List<MultiplayerPlayer> localPlayerList = new List<MultiplayerPlayer>();
		localPlayerList.Add(m_lobby.LocalPlayer);
		
		// Remote players are all session players whose id differs from the local player's id.
		List<MultiplayerPlayer> gamePlayerList = playerList.FindAll(_player => _player.PlayerId != m_lobby.LocalPlayer.PlayerId);
				
		m_transition.solarSystemSettings = solarSystemSettings;
		m_transition.LocalPlayers = localPlayerList;
		m_transition.RemotePlayers = gamePlayerList;
		m_transition.Players = playerList;
		
		m_transition.playerStartValues = playerStartValues;
		m_transition.buildingValues = buildingValues;
		m_transition.techTreeNodes = techTreeNodes;
		m_transition.cityValues = cityValues;
		m_transition.townValues = townValues;
		
		m_transition.projectileValues = projectileValues;
		m_transition.projectValues = projectValues;
		
		m_transition.upgradeNodes = upgradeNodes;
		
		// SendGameStartValuesToGuests receives the filled storage object, so every assignment to
		// m_transition above has to happen first.
		m_lobby.ConnectGuestsToEachOther();
		m_lobby.SendGameStartValuesToGuests(this.m_transition);
		
		Debug.Log("Local player ID: " + m_lobby.LocalPlayer.PlayerId.ToString() + ".");
		
		m_readyToStart = true;
		
		// If every guest reported ready before the host pressed start, the event has already set
		// m_allGuestsReady. In that case the scene change happens here instead of in the handler.
		if (m_allGuestsReady)
		{
			Debug.Log("Host is now ready as well, changing to gameplay scene.");
			changeToGameplayScene();
		}
	}
	
	private void changeToGameplayScene()
	{
		// The event means all guests are ready. The flag records this in case the host has not yet
		// run StartGame.
		m_allGuestsReady = true;
		
		if (m_readyToStart)
		{
			Debug.Log("All players reported as ready, changing to gameplay scene.");
			
			// The handler is detached before the load so a later AllPlayersReady does not run it
			// again.
			m_lobby.AllPlayersReady -= changeToGameplayScene;
			
			Application.LoadLevel("GameScene");
		}
		else
		{
			Debug.Log("All players reported as ready, host itself not ready yet.");
		}
	}
	
	void OnApplicationQuit()
	{
		m_lobby.AllPlayersReady -= changeToGameplayScene;
		m_lobby.LeaveSession();
		
		// lobbyTransitionStorage could have destroyed itself, check for null reference.
		GameObject lobbyTransitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		
		if (lobbyTransitionStorage != null)
		{
			SceneTransitionStorage transition = lobbyTransitionStorage.GetComponent<SceneTransitionStorage>();
			transition.MainLobby.Shutdown();
		}
	}
	
	void OnDisable()
	{
		// Also detaches when the component is disabled without a quit, for example when the scene
		// is unloaded.
		m_lobby.AllPlayersReady -= changeToGameplayScene;
	}
}
