/*
 * Carries lobby objects, gameplay networking, rule data and player lists from the lobby scenes
 * into the game scene. Awake marks it with DontDestroyOnLoad so these fields survive scene loads.
 * Other scripts find it by the LobbyTransitionStorage tag.
 */
using UnityEngine;
using Interplanetary;
using System.Collections.Generic;

public class SceneTransitionStorage : MonoBehaviour
{
	/// <summary>
	/// MainMenuButton sets both lobby fields to null, so MainOnlineLobbyGUI creates a new main
	/// lobby on its next Awake.
	/// </summary>
	public MainLobby MainLobby;
	public SessionLobby SessionLobby;
	public NetworkMultiplayer GameplayNetworking;
	public SolarsystemGenerationRules solarSystemSettings;
	public PlayerStartValueNode playerStartValues;
	public List<BuildingValueNode> buildingValues;
	public List<CityValueNode> cityValues;
	public List<TownValueNode> townValues;
	public List<ProjectileValueNode> projectileValues;
	public List<ProjectNode> projectValues;
	public List<TechNode> techTreeNodes;
	public List<UpgradeNode> upgradeNodes;

	public BuildingBuilder Builder;
	public List<MultiplayerPlayer> Players;
	public List<MultiplayerPlayer> LocalPlayers;
	public List<MultiplayerPlayer> RemotePlayers;
	
	void Awake()
	{
		DontDestroyOnLoad(this);
	}
}

/// <summary>
/// Holds the rule data fields a guest receives from the host; OnlineGuestLobbyGUI copies each one
/// into the matching SceneTransitionStorage field.
/// </summary>
public class LobbySceneTransition
{
	public SolarsystemGenerationRules solarSystemSettings;
	public PlayerStartValueNode playerStartValues;
	public List<BuildingValueNode> buildingValues;
	public List<CityValueNode> cityValues;
	public List<TownValueNode> townValues;
	public List<ProjectileValueNode> projectileValues;
	public List<ProjectNode> projectValues;
	public List<TechNode> techTreeNodes;
	public List<UpgradeNode> upgradeNodes;
}
