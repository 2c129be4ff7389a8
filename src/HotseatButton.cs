/*
 * Starts a local hotseat match. It reads the player names from the player-count UI and builds one
 * player per name. It wires a hotseat server stack around a shared building collection and loads
 * each game data file. All of this is stored on the scene-transition storage before the game scene
 * loads. That storage object carries the state into the next scene, so every field must be set
 * before the level load at the end.
 */
using UnityEngine;
using System.Collections.Generic;

using Interplanetary;
using Interplanetary.Generic;
using Interplanetary.Internal;

public class HotseatButton : MonoBehaviour
{
    public GameObject TransitionStoragePrefab;
    public PlayerAmount PlayerAmountHolder;
    private List<string> m_hotseatPlayers = new List<string>();

    /// <summary>
    /// Public entry point, so other code can start the same flow that a click does.
    /// </summary>
    public void StartHotseatGame()
    {
        OnClick();
    }

    private void GetPlayers()
    {
        m_hotseatPlayers = PlayerAmountHolder.GetPlayerNames();
    }

    private void OnClick()
    {
        // Names must be read first, because the player loop below builds one player per name.
        GetPlayers();

        GameObject transitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
        if(transitionStorage == null)
        {
            // The second lookup relies on the instantiated prefab's object carrying the
            // LobbyTransitionStorage tag.
            Instantiate(TransitionStoragePrefab);
            transitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
        }
        SceneTransitionStorage sceneTransitionStorage = transitionStorage.GetComponent<SceneTransitionStorage>();

        string gameversion = "X.Y.Z"; //dummy data here
        // If there is no tagged label or no VersionLabel component on it, the version keeps its
        // initial value.
        GameObject versionLabel = GameObject.FindWithTag("VersionNumber");
        if(versionLabel != null)
        {
            VersionLabel v = versionLabel.GetComponent<VersionLabel>();
            if(v != null)
                gameversion = v.GameVersion;
        }

        var players = new List<MultiplayerPlayer>();
        var readPlayerValues =  new PlayerStartValueNode();
        readPlayerValues.ReadPlayerStartValues(FilePaths.GetPathToDataFile("player_start_values.txt"));
        for(int i = 0; i < m_hotseatPlayers.Count; i++)
        {
            // IDs start at 1, so three names give players 1, 2 and 3, in the same order as the
            // name fields.
            var tmp = new MultiplayerPlayer(new Identifier(i+1), m_hotseatPlayers[i], gameversion);
            players.Add(tmp);
        }

        sceneTransitionStorage.Players = players;
        // Every player plays on this machine, so the same list serves as both all players and
        // local players, and the remote list is empty.
        sceneTransitionStorage.LocalPlayers = players;
        sceneTransitionStorage.RemotePlayers = new List<MultiplayerPlayer>();

        // The builder, the action phase and the NetworkMultiplayer all share this one building
        // collection.
        var serverBuildings = new ServerBuildingCollection(new IDStore());
        var builder = new BuildingBuilder(serverBuildings);

        var actionPhase = new ActionPhaseServerHost(new HotseatConnection(), serverBuildings);
        var gameplayServer = new GameplayServerHotseat(players, actionPhase);
        var networkMultiplayer = new NetworkMultiplayer(gameplayServer, builder, serverBuildings);

        sceneTransitionStorage.GameplayNetworking = networkMultiplayer;
        sceneTransitionStorage.Builder = builder;

        // The generation rules are keyed by the player IDs created above.
        List<Identifier> playerIDs = new List<Identifier>();
        foreach(var p in players)
        {
            playerIDs.Add(p.PlayerId);
        }
        var readRules = new SolarsystemGenerationRules(playerIDs);
        readRules.ReadRulesFromFile(FilePaths.GetPathToDataFile("solar_system_generation_rules.txt"));

        List<BuildingValueNode> buildingNodes = new List<BuildingValueNode>();
        buildingNodes = BuildingNodeBuilder.ConstructBuildingNodeList(FilePaths.GetPathToDataFile("building_values.txt"));

        List<TechNode> techNodes = new List<TechNode>();
        techNodes = TechNodeBuilder.ConstructNodeList(FilePaths.GetPathToDataFile("tech_tree.txt"));

        List<CityValueNode> cityNodes = new List<CityValueNode>();
        cityNodes = CityNodeBuilder.ConstructCityNodeList(FilePaths.GetPathToDataFile("city_values.txt"));

        List<TownValueNode> townNodes = new List<TownValueNode>();
        townNodes = TownNodeBuilder.ConstructTownNodeList(FilePaths.GetPathToDataFile("town_values.txt"));

        List<ProjectileValueNode> projectileNodes = new List<ProjectileValueNode>();
        projectileNodes = ProjectileNodeBuilder.ConstructProjectileNodeList(FilePaths.GetPathToDataFile("projectile_values.txt"));

        List<ProjectNode> projectNodes = new List<ProjectNode>();
        projectNodes = ProjectNodeBuilder.ConstructProjectNodeList(FilePaths.GetPathToDataFile("projects.txt"));

        List<UpgradeNode> upgradeNodes = new List<UpgradeNode>();
        upgradeNodes = UpgradeNodeBuilder.ConstructUpgradeNodeList(FilePaths.GetPathToDataFile("upgrades.txt"));

        sceneTransitionStorage.solarSystemSettings = readRules;
        sceneTransitionStorage.playerStartValues = readPlayerValues;
        sceneTransitionStorage.buildingValues = buildingNodes;
        sceneTransitionStorage.techTreeNodes = techNodes;
        sceneTransitionStorage.cityValues = cityNodes;
        sceneTransitionStorage.townValues = townNodes;
        sceneTransitionStorage.projectileValues = projectileNodes;
        sceneTransitionStorage.projectValues = projectNodes;
        sceneTransitionStorage.upgradeNodes = upgradeNodes;

        // The scene is loaded by a fixed name, not a configurable field.
        Application.LoadLevel("GameScene");
    }
}
