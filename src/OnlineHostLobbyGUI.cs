/*
 * Host side of an online session lobby. Start takes the OnlineHostLobby from the transition
 * storage, or logs an error, and subscribes to session close and NAT introduction completion. The
 * completed NAT introduction, not the start signal itself, runs startGame. That method creates the
 * gameplay server, reads every rule data file into node lists, stores these and the player lists
 * in the transition storage, sends the stored values to the guests, and loads GameScene. Closing
 * the lobby and quitting both leave the session, close the lobby and shut down the stored main
 * lobby.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;
using LobbySolarsystemGeneration;
public class OnlineHostLobbyGUI : MonoBehaviour
{
	private SceneTransitionStorage m_transition;
	private OnlineHostLobby m_lobby;

	void Start () 
	{
		m_lobby = null;
		GameObject _transitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		m_transition = _transitionStorage.GetComponent<SceneTransitionStorage>();
		
		if(m_transition.SessionLobby is OnlineHostLobby)
		{
			m_lobby = (OnlineHostLobby)m_transition.SessionLobby;
			m_lobby.SessionClosed += new MultiplayerLobbyEventHandler(this.closeLobby);
			m_lobby.NATIntroductionCompleted += new MultiplayerLobbyEventHandler(this.startGame);
		}
		else
		{
			Debug.LogError("MultiplayerLobbyTransitionStorage.SessionLobby was not an OnlineHostLobby.");
		}
	}
	
	private void closeLobby(SessionLobby lobby)
	{
		m_lobby.SessionClosed -= new MultiplayerLobbyEventHandler(this.closeLobby);
		// Both handlers are removed, so a NAT introduction completing after the session closes no
		// longer starts the game.
		m_lobby.NATIntroductionCompleted -= new MultiplayerLobbyEventHandler(this.startGame);
	}
	
	public void sendChatMessageToServer(string _message)
	{
		m_lobby.SendChatMessage(_message);
	}

	void Update()
	{
		m_lobby.MaintainConnection(Time.deltaTime);
	}

	public int GetPlayerAmount()
	{
		// The count includes the local host, because startGame filters the local player out of
		// this same list to get the remote players.
		return m_lobby.Session.Players.Count;
	}

	public void CloseLobby()
	{
		OnApplicationQuit();
	}

	public void SendStartSignal()
	{
		// This only sends the signal; the game starts later in startGame, when the lobby raises
		// NATIntroductionCompleted.
		m_lobby.SendStartSignal();
	}
	
	private void startGame(SessionLobby startingLobby)
	{
		// One ID store is shared by the building collection and the gameplay server, so both draw
		// ids from the same source.
		IDStore _idStore = new IDStore();
		ServerBuildingCollection _serverBuildings = new ServerBuildingCollection(_idStore);
		BuildingBuilder _buildingBuilder = new BuildingBuilder(_serverBuildings);
		GameplayServer _server = m_lobby.CreateGameplayServer(_idStore, _serverBuildings);

		// The networking object and builder are stored before the rule data, but everything is in
		// place before the values are sent and the scene loads.
		m_transition.GameplayNetworking = new NetworkMultiplayer(_server, _buildingBuilder, _serverBuildings);
		m_transition.Builder = _buildingBuilder;

		//Bit of code from the server to send to the client.
		List<MultiplayerPlayer> _allPlayers = m_lobby.Session.Players;
		List<Identifier> _allPlayerId = new List<Identifier>();
		foreach(MultiplayerPlayer _p in _allPlayers)
		{
			_allPlayerId.Add(_p.PlayerId);
		}
		// The generation rules are created from every player's id, the host included, and then
		// filled from the rules data file.
		SolarsystemGenerationRules _solarSettings = new SolarsystemGenerationRules(_allPlayerId);
		// Each data file is found through FilePaths.GetPathToDataFile, so every file name below
		// must exist in that data location.
		_solarSettings.ReadRulesFromFile(FilePaths.GetPathToDataFile("solar_system_generation_rules.txt"));

		PlayerStartValueNode _playerStartValues = new PlayerStartValueNode();
		_playerStartValues.ReadPlayerStartValues(FilePaths.GetPathToDataFile("player_start_values.txt"));

		List<BuildingValueNode> _buildingValues = new List<BuildingValueNode>();
		_buildingValues = BuildingNodeBuilder.ConstructBuildingNodeList(FilePaths.GetPathToDataFile("building_values.txt"));

		List<TechNode> _techTreeNodes = new List<TechNode>();
		_techTreeNodes = TechNodeBuilder.ConstructNodeList(FilePaths.GetPathToDataFile("tech_tree.txt"));

		List<CityValueNode> _cityValues = new List<CityValueNode>();
		_cityValues = CityNodeBuilder.ConstructCityNodeList(FilePaths.GetPathToDataFile("city_values.txt"));

		List<TownValueNode> _townValues = new List<TownValueNode>();
		_townValues = TownNodeBuilder.ConstructTownNodeList(FilePaths.GetPathToDataFile("town_values.txt"));

		List<ProjectileValueNode> _projectileValues = new List<ProjectileValueNode>();
		_projectileValues = ProjectileNodeBuilder.ConstructProjectileNodeList(FilePaths.GetPathToDataFile("projectile_values.txt"));

		List<ProjectNode> _projectValues = new List<ProjectNode>();
		_projectValues = ProjectNodeBuilder.ConstructProjectNodeList(FilePaths.GetPathToDataFile("projects.txt"));

		List<UpgradeNode> _upgradeNodes = new List<UpgradeNode>();
		_upgradeNodes = UpgradeNodeBuilder.ConstructUpgradeNodeList(FilePaths.GetPathToDataFile("upgrades.txt"));

		List<MultiplayerPlayer> _localPlayers = new List<MultiplayerPlayer>();
		_localPlayers.Add(m_lobby.LocalPlayer);
		// For players 1 (host), 2 and 3, the remote list is 2 and 3; the local list holds only the
		// host.
		List<MultiplayerPlayer> _remotePlayers = _allPlayers.FindAll(delegate(MultiplayerPlayer _player) { return _player.PlayerId != m_lobby.LocalPlayer.PlayerId; } );
		
		// The field names match those of LobbySceneTransition, which the guest side copies back
		// one to one.
		m_transition.solarSystemSettings = _solarSettings;
		m_transition.LocalPlayers = _localPlayers;
		m_transition.RemotePlayers = _remotePlayers;
		m_transition.Players = _allPlayers;
		m_transition.playerStartValues = _playerStartValues;
		m_transition.buildingValues = _buildingValues;
		m_transition.techTreeNodes = _techTreeNodes;
		m_transition.cityValues = _cityValues;
		m_transition.townValues = _townValues;
		m_transition.projectileValues = _projectileValues;
		m_transition.projectValues = _projectValues;
		m_transition.upgradeNodes = _upgradeNodes;

		// The storage itself is passed as the source of the start values, so it must be fully
		// filled first.
		m_lobby.SendGameStartValuesToGuests(m_transition);
		Debug.Log("Local player ID: " + m_lobby.LocalPlayer.PlayerId.ToString() + ".");
		// The scene loads right after sending; the storage object survives the load and carries
		// these values into GameScene.
		Application.LoadLevel("GameScene");
	}

	private void OnApplicationQuit()
	{
		// The session is left before the lobby closes, and the shared main lobby is shut down last
		// if the storage is found.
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
