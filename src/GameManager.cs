using System;
using System.Collections.Generic;
using UnityEngine;
using Interplanetary;

public class GameManager
{

    private List<PlayerData> m_players = new List<PlayerData>();
    private List<PlayerData> m_localPlayers;
    private List<PlayerData> m_remotePlayers;
    private List<GameObject> m_nonActivePlayerPlanets = new List<GameObject>();
    private List<GameObject> m_allPlayerPlanets = new List<GameObject>();

    /// <summary>
    /// This is in seconds, because GameSessionUpdate adds deltaTime to m_actionPhaseCounter.
    /// </summary>
    private float m_ActionPhaseDuration = 0.01f;

    private GameObject m_solarSystem;
    private GameObject m_inputManager;
    private GameObject[] m_GO_planets;
    private CelestialBody[] m_CB_planets;

    private LocalisationManager m_localisationManager;

    private static GameManager m_instance;
    private float m_actionPhaseCounter;
    private int m_gameRoundCounter = 0;
    private bool m_gameSessionActive = true;
    private bool m_roundSkipped = false;
    /// <summary>
    /// Used only in network games. SwitchPlayerTurn lowers it once per skipped round.
    /// </summary>
    private int m_turnsToSkipAtStart = 1;
    private int m_defeatedPlayers = 0;
    private int m_surrenderedPlayers = 0;
    private int m_disconnectedPlayers = 0;
    private bool m_isHotSeatGame = true;
    private bool m_firstUpdateRun = false;
    private NetworkMultiplayer m_network;
    private BuildingBuilder m_builder;
    private Log m_logger;
    public int NumberOfCitiesOnPlanet = 5;

    private Color m_tutorialEventColor = new Color(0.607f, 0.705f, 0f, 1f);
    private List<GameObject> m_buildingsWithNewUpgrades = new List<GameObject>();

    private TurnStatus m_currentTurnStatus = TurnStatus.ActionMode;
    public event PlayerTurnChanged EVENT_PlayerChangedEvent;//Raised at start of players turn
    public event GameRoundChanged EVENT_GameRoundChangedEvent;//Raised at start of game round
    public event EventGuiUpdateEvent EVENT_EventGuiUpdate;//Raised for UI update events

    /// <summary> Viewmanager manages the state of the user interface. </summary>
    public ViewManager CurrentViewManager = new ViewManager();
    /// <summary> TargetingController manages the target systell. </summary>
    public Targeting CurrentTargetingManager = new Targeting();
    /// <summary> GameDataHandler reads in the planned building stats from a file. </summary>
    public GameDataHandler CurrentGameDataHandler = new GameDataHandler();
    /// <summary> TimeStateHandler manages the state of the time, past and present. </summary>
    public TimeStateHandler CurrentTimeStateHandler = new TimeStateHandler();
    /// <summary> GameSettingsDataHandler reads in and stores the playable setting values. </summary>
    public GameSettingsDataHandler CurrentGameSettingsHandler = new GameSettingsDataHandler();

    private int maxIterations = 0;

    private PlayerData m_activePlayer;
    public ErrorMessageButton m_waitNotification;

    /// <summary>
    /// This bool disables the input for loaded menu so that the user cant provide input while loading
    /// </summary>
    public bool GameManagerReady = false;

    private GameManager()
    {
        m_localPlayers = new List<PlayerData>();
        m_remotePlayers = new List<PlayerData>();
        m_builder = null;
        m_logger = new Log("game_manager");
        
        CurrentGameDataHandler.ReadCityNameDataFiles();
    }

    #region eventHandling
    /// <summary>Informs all objects at start of the players turn</summary>
    private void CurrentPlayerTurnChanged()
    {
        if (EVENT_PlayerChangedEvent != null)
        {
            // call all associated handlers with params
            EVENT_PlayerChangedEvent();
        }
        for (int t = 0; t < m_CB_planets.Length; t++)
        {
            m_CB_planets[t].TurnStartUpdate();
        }

        UpdateEventGui();
    }
    /// <summary>Informs all objects at start of the game round</summary>
    private void CurrentGameRoundChanged()
    {
        if (EVENT_GameRoundChangedEvent != null)
        {
            // call all associated handlers with params
            EVENT_GameRoundChangedEvent();
        }
    }
    /// <summary>Informs all objects at start of the players turn</summary>
    public void UpdateEventGui()
    {
        if (EVENT_EventGuiUpdate != null)
        {
            // call all associated handlers with params
            EVENT_EventGuiUpdate();
        }
    }

    /// <summary>Informs UI objects that the events are waiting for them</summary>
    public void ActivePlayerEventLogUpdate()
    {
        m_activePlayer.GetPlayerEventLogManager().UpdateEvents();
    }
    #endregion eventHandling

    /// <summary>Throws a reference to the current instance of the GameManager</summary>
    public static GameManager GetCurrentGameManager
    {
        get
        {
            // The instance is created lazily on first access.
            if (m_instance == null)
            {
                m_instance = new GameManager();
            }
            return m_instance;
        }
    }
    /// <summary>Completely cleans up the current instance of the GameManager and creates a new one.</summary>
    public static void ClearGameManager()
    {
        // Calls CleanUp on the current instance, so an instance must exist. The next access to
        // GetCurrentGameManager creates a fresh one.
        m_instance.CleanUp();
        m_instance = null;
    }

    public void CleanUp()
    {
        // m_network is set only by InitGameManager, so CleanUp does nothing on a manager that was
        // never initialised.
        if (m_network != null)
        {
            Debug.Log("GameManager m_network CleanUp().");
            m_network.RemotePlayerEndedTurn -= endRemotePlayerTurn;
            m_network.PlayerDisconnectDetected -= handleDisconnectPlayer;
            m_network.HostDisconnectDetected -= handleDisconnectHost;
            m_network.PlayerDefeatDetected -= handleDefeatedPlayer;
            m_network.HostDefeatDetected -= handleDefeatedHost;
            m_network.PlayerSurrenderDetected -= handleSurrenderedPlayer;
            m_network.HostSurrenderDetected -= handleSurrenderedHost;
            m_network.Close();
            UPnPForwarder.CloseAllPorts();
        }
    }

    /// <summary>Finds needed variables in the scene and initializes them for use.</summary>
    public void InitGameManager(ref GameObject solarSystem, ref GameObject inputManager)
    {
        m_inputManager = inputManager;
        // Requires scene objects tagged "Localisation" and "LobbyTransitionStorage". Without them,
        // GetComponent is called on null.
        m_localisationManager = GameObject.FindGameObjectWithTag("Localisation").GetComponent<LocalisationManager>();

        SceneTransitionStorage sceneTransitionData = GameObject.FindWithTag("LobbyTransitionStorage").GetComponent<SceneTransitionStorage>();

        m_builder = sceneTransitionData.Builder;
        m_network = sceneTransitionData.GameplayNetworking;
        // Every handler added here must also be removed in CleanUp. Otherwise the network object
        // would keep calling a GameManager that has been thrown away.
        m_network.RemotePlayerEndedTurn += endRemotePlayerTurn;
        m_network.PlayerDisconnectDetected += handleDisconnectPlayer;
        m_network.HostDisconnectDetected += handleDisconnectHost;
        m_network.PlayerDefeatDetected += handleDefeatedPlayer;
        m_network.HostDefeatDetected += handleDefeatedHost;
        m_network.PlayerSurrenderDetected += handleSurrenderedPlayer;
        m_network.HostSurrenderDetected += handleSurrenderedHost;
        // builder was just passed over from comms systems, so we declare it
        // valid for use at that point
        CurrentViewManager.InitViewManager(m_builder);

        CurrentGameSettingsHandler.ReadSettingValues();
        m_solarSystem = solarSystem;

        // Planet arrays are built from the generated list, so generation must happen first. Every
        // planet must have a CelestialBody and a SphereCollider for the later loops.
        m_solarSystem.GetComponent<SolarSystemScript>().GenerateSolarsystem(sceneTransitionData.solarSystemSettings);

        m_GO_planets = new GameObject[m_solarSystem.GetComponent<SolarSystemScript>().GetPlanetList().Count];
        m_CB_planets = new CelestialBody[m_solarSystem.GetComponent<SolarSystemScript>().GetPlanetList().Count];
        for (int i = 0; i < m_solarSystem.GetComponent<SolarSystemScript>().GetPlanetList().Count; i++)
        {
            m_GO_planets[i] = m_solarSystem.GetComponent<SolarSystemScript>().GetPlanetList()[i];
            m_CB_planets[i] = m_solarSystem.GetComponent<SolarSystemScript>().GetPlanetList()[i].GetComponent<CelestialBody>();
        }
        // Sphere colliders are the default. Only city placement switches to mesh colliders for a
        // short time.
        SwitchValidPlanetsToSphereColliders();//Swich all planets to use inexact but performance friendly sphere colliders

        m_inputManager.GetComponent<InputManager>().InitInputManager();
        CurrentGameDataHandler.SetBuildingValueList(sceneTransitionData.buildingValues);
        CurrentGameDataHandler.SetPlayerStartValueNode(sceneTransitionData.playerStartValues);
        CurrentGameDataHandler.SetBuildingValueList(sceneTransitionData.buildingValues);
        CurrentGameDataHandler.SetTechValueList(sceneTransitionData.techTreeNodes);
        CurrentGameDataHandler.SetCityValueList(sceneTransitionData.cityValues);
        CurrentGameDataHandler.SetTownValueList(sceneTransitionData.townValues);
        CurrentGameDataHandler.SetProjectileValueList(sceneTransitionData.projectileValues);
        CurrentGameDataHandler.SetProjectValueList(sceneTransitionData.projectValues);

        //Init Players
        InitPlayers(sceneTransitionData);

        //Switch Gui to match active players resources etc
        GUI_Manager.GetInstance().GUI_SwitchCurrentPlayerAndRound(m_activePlayer, m_gameRoundCounter);

        //Spawn basic cities
        InitPlayerCities(CurrentGameDataHandler.GetPlayerStartValues().Start_city_amount);
        m_gameSessionActive = true;

        // The transition storage component is destroyed only after all data has been read from it.
        GameObject.Destroy(sceneTransitionData.gameObject);

        //Disables input for loaded menu so that the user cant provide input while loading
        GameManagerReady = true;

        // force update to refresh the UI element,
        // needed by special cases when it's not triggered
        // the natural way
        GUI_Manager.GetInstance().ForceEventListUpdate();

        // set camera far clip plane according to solar system size
        SetupCameraFarClipPlane(20000);

        // send a round start update
        for (int t = 0; t < m_CB_planets.Length; t++)
        {
            m_CB_planets[t].TurnStartUpdate();
        }

        foreach (PlayerData ply in m_players)
        {
            ply.GetPlayerEventLogManager().AddTutorialEvent(EventLog_BaseEvent.EventSubCategory.Tutorial,
                                                                    -1,
                                                                    "Tutorial",
                                                                    "Basics of Interplanetary gameplay\n and core concepts",
                                                                    m_tutorialEventColor,
                                                                    TutorialUI.TutorialType.Basics,
                                                                    1);
        }
    }

    /// <summary>
    /// Sets up the camera far clip plane according to planet extent size
    /// </summary>
    /// <param name="_minimumDistance">Minimum distance for the clip plane</param>
    private void SetupCameraFarClipPlane(int _minimumDistance)
    {
        // Use the "magic" values of around 4 times the solarsystem size
        Camera mainCam = UnityEngine.Camera.main;
        int magicSize = m_solarSystem.GetComponent<SolarSystemScript>().GetSolarsystemSize();
        // The far clip plane is four times the solar system size, but never less than the minimum
        // passed in. For example, a size of 3000 gives 12000, which is raised to the 20000 used by
        // InitGameManager, while a size of 8000 gives 32000.
        magicSize *= 4;
        if (magicSize < _minimumDistance)
        {
            magicSize = _minimumDistance;
        }
        mainCam.farClipPlane = magicSize;
    }

    /// <summary>
    /// Initializes player cities for each local player.
    /// </summary>
    /// <param name="cities">Cities per player</param>
    private void InitPlayerCities(int cities)
    {
        // Mesh colliders are turned on so the raycasts below return texture coordinates. Line 408
        // must switch back to sphere colliders, or the rest of the game keeps using the slower
        // mesh colliders.
        SwitchValidPlanetsToMeshColliders(); //Use mesh colliders so that we get more exact results and can place the cities accurately

        for (int i = 0; i < m_allPlayerPlanets.Count; i++)
        {
            PlayerData owner = m_allPlayerPlanets[i].GetComponent<CelestialBody>().GetSetPlanetOwner
;
            // Only planets owned by local players are populated here. BuildBuildingOnPlanet is
            // then expected to carry these cities to the other machines.
            if (m_localPlayers.Contains(owner))
            {
                Texture2D buildableArea;
                buildableArea = (Texture2D)m_allPlayerPlanets[i].GetComponent<PlayerPlanetScript>().GetBuildingPlacementTexture();
                List<GameObject> cityPositions = new List<GameObject>();
                List<string> cityNames = new List<string>();
                cityNames.Clear();

                int nameAmount = CurrentGameDataHandler.GetCityNameList().names.Count;
                // Each player gets an equal, non-overlapping slice of the city name list, chosen
                // by the player's index in m_players. For example, 20 names and 4 players give 5
                // names each, and the player at index 2 starts at name 10. Integer division drops
                // the remainder, so with 22 names and 4 players the last 2 names are never used.
                int namingStepper = nameAmount / m_players.Count;
                int playerStepper = 0;

                for (int k = 0; k < m_players.Count; k++)
                {
                    if (m_players[k].PlayerNetworkID == owner.PlayerNetworkID)
                    {
                        playerStepper = k;
                        break;
                    }
                }
                // j starts at this player's slice and is reused as the city index in the loop
                // below. Both loops reset or advance it on their own.
                int j = namingStepper * playerStepper;

                // The slice is filled up to namingStepper entries. Indices past the end of the
                // list are padded with "Unknown", so this loop always stops. If namingStepper is
                // 0, because there are fewer names than players, no names are collected at all.
                while (cityNames.Count < namingStepper) 
                {
                    if (j < CurrentGameDataHandler.GetCityNameList().names.Count)
                    {
                        cityNames.Add(CurrentGameDataHandler.GetCityNameList().names[j]);
                    }
                    else
                    {
                        Debug.Log("Not enough names in citynamelist.");
                        cityNames.Add("Unknown");
                    }
                    j++;
                }

                // The slice is cut down to the requested city count by removing random entries, so
                // which names a player gets varies between games. If the slice is already smaller
                // than cities, the later cities get no name and only the fallback log below runs.
                while (cityNames.Count > cities)
                {
                    int removedElementIndex = UnityEngine.Random.Range(0, cityNames.Count);
                    cityNames.RemoveAt(removedElementIndex);
                }

                for (j = 0; j < cities; j++)
                {
                    GameObject currentCity = m_solarSystem.GetComponent<SolarSystemScript>().CreateBuilding(BuildingType.CITY, owner);
                    if (cityNames.Count > 0)
                    {
                        currentCity.name = cityNames[0] + ": " + j + ", Planet " + i;
                        currentCity.GetComponent<BaseBuilding>().name = cityNames[0];
                        cityNames.RemoveAt(0);
                    }
                    else
                    {
                        Debug.Log("Ran out of city names. Something went wrong.");
                    }
                    bool foundValid = false;
                    int failSafe = 0;
                    do
                    {
                        currentCity.transform.position = m_allPlayerPlanets[i].transform.position;//set reference

                        // A candidate point is taken on a sphere of radius lossyScale.x + 10
                        // around the planet centre. This assumes the planet's surface lies within
                        // that radius and is uniformly scaled, so the point starts above the
                        // surface. For example, a planet scaled to 50 gives candidates 60 units
                        // from its centre.
                        currentCity.transform.position += UnityEngine.Random.onUnitSphere * (m_allPlayerPlanets[i].transform.lossyScale.x + 10); //"suggest a random position away from surface"
                        currentCity.transform.LookAt(m_allPlayerPlanets[i].transform.position);//to raycast against the real planet
                        RaycastHit hit;
                        // The ray is limited to 100 units and to physics layer 9 (mask 1 << 9).
                        // Only colliders on that layer can be hit, and a planet whose surface is
                        // more than 100 units below the candidate point is never reached. A miss
                        // just counts as one failed attempt.
                        if (Physics.Raycast(currentCity.transform.position, currentCity.transform.forward, out hit, 100, 1 << 9))
                        {
                            if (!m_allPlayerPlanets[i].GetComponent<MeshCollider>())
                            {
                                Debug.LogError("STILL HAS SPHERE COLLIDER");
                            }

                            // RaycastHit.textureCoord only holds real UV values when the hit
                            // collider is a MeshCollider. This is why InitPlayerCities switches
                            // every planet to mesh colliders before placing cities. The UV is
                            // scaled to pixel coordinates of the placement texture, and any red
                            // value above 0 marks a buildable point.
                            Color buildablePoint = buildableArea.GetPixel((int)(hit.textureCoord.x * buildableArea.width), (int)(hit.textureCoord.y * buildableArea.height));

                            currentCity.transform.position = hit.point;
                            //check against texture info to verify position validity
                            if (buildablePoint.r > 0)
                            {
                                if (cityPositions.Count > 0)
                                {
                                    // A candidate is accepted only if it is at least 5 units from
                                    // every city already placed on this planet. The counter
                                    // reaches cityPositions.Count only when the loop finishes
                                    // without hitting a city closer than that.
                                    int cityTooCloseCount = 0;
                                    for (int k = 0; k < cityPositions.Count; k++)
                                    {
                                        if (Vector3.Distance(cityPositions[k].transform.position, currentCity.transform.position) < 5)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            cityTooCloseCount++;
                                        }
                                    }

                                    if (cityTooCloseCount == cityPositions.Count)
                                    {
                                        cityPositions.Add(currentCity);
                                        foundValid = true;
                                    }

                                }
                                else
                                {
                                    cityPositions.Add(currentCity);
                                    foundValid = true;
                                }
                            }
                            else
                            {
                            }
                        }

                        failSafe++;
                        // After 1001 failed tries the city is left where the last attempt put it,
                        // so placement always ends. It is then pushed 10 units along -forward,
                        // which points away from the planet centre. This city is never added to
                        // cityPositions, so later cities are not kept away from it.
                        if (failSafe > 1000)
                        {
                            foundValid = true;
                            Debug.LogError("City" + j + " random placement FAILED!");
                            currentCity.transform.position += -1.0f * currentCity.transform.forward * 10;
                        }
                    }
                    while (!foundValid);//While we SHOULD HAVE found a fixed point for the cities
                    //Register building to the planet

                    Identifier planetId = m_allPlayerPlanets[i].GetComponent<CelestialBody>().PlanetNetworkID;
                    m_builder.BuildBuildingOnPlanet(currentCity, planetId);

                    // maxIterations keeps the highest attempt count needed by any city. It is only
                    // written here.
                    if (failSafe > maxIterations)
                    {
                        maxIterations = failSafe;
                    }
                }
            }
        }
        SwitchValidPlanetsToSphereColliders();//RESET so that we can cast at planets for placement
    }

    public void ManuallyBuildBuilding(GameObject _building, Identifier _buildingId, Identifier _planetID)
    {
        m_builder.BuildBuildingOnPlanet(_building, _buildingId, _planetID);
    }

    /// <summary>
    /// Deletes the specified building from the game system (data and objects)
    /// Usage: used for removing buildings from GameManager, note that this handles the actual 
    /// removal of entry _building.
    /// </summary>
    /// <param name="_building">Building to clear</param>
    public void RemoveBuildingReferenceFromAllBuildingList(GameObject _building)
    {
        m_builder.GetBuildingCollection().CleanBuildingFromList(_building);
    }

    /// <summary>
    /// Cleans references to dead building objects from all local lists
    /// Usage: For cleaning dead building reference when a new building has been
    /// created from a network command.
    /// </summary>
    public void CleanDeadNetworkBuildingReferences()
    {
        m_builder.GetBuildingCollection().ClearNullBuildings();
    }

    /// <summary>
    /// Switches use to inexact but performance friendly collider type for all planets
    /// </summary>
    public void SwitchValidPlanetsToSphereColliders()
    {
        for (int i = 0; i < m_GO_planets.Length; i++)
        {
            m_GO_planets[i].GetComponent<SphereCollider>().enabled = true;
            // The MeshCollider is optional, but the SphereCollider is assumed to exist on every
            // planet.
            if (m_GO_planets[i].GetComponent<MeshCollider>() != null)
            {
                m_GO_planets[i].GetComponent<MeshCollider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Switches use to inexact but performance friendly collider type for the given
    /// planet.
    /// </summary>
    /// <param name="_planet">Planet to switch</param>
    public void SwitchPlanetToSphereCollider(GameObject _planet)
    {
        // The switch happens only when both collider types exist. Otherwise the missing one is
        // just logged and nothing changes.
        if(_planet.GetComponent<SphereCollider>() != null && _planet.GetComponent<MeshCollider>() != null)
        {
            _planet.GetComponent<SphereCollider>().enabled = true;
            _planet.GetComponent<MeshCollider>().enabled = false;
        }
        else
        {
            if (_planet.GetComponent<SphereCollider>() == null)
            {
                Debug.Log("Planet does not have SphereCollider.");
            }
            if (_planet.GetComponent<MeshCollider>() == null)
            {
                Debug.Log("Planet does not have MeshCollider.");
            }
        }
    }

    /// <summary>
    /// Switches use to more exact mesh collider type for all planets that have one
    /// </summary>
    public void SwitchValidPlanetsToMeshColliders()
    {
        for (int i = 0; i < m_GO_planets.Length; i++)
        {
            // Planets without a MeshCollider keep their sphere collider enabled.
            if (m_GO_planets[i].GetComponent<MeshCollider>() != null)
            {
                m_GO_planets[i].GetComponent<MeshCollider>().enabled = true;
                m_GO_planets[i].GetComponent<SphereCollider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Switches use to more exact mesh collider type for the given planet.
    /// </summary>
    /// <param name="_planet">Planet to switch</param>
    public void SwitchPlanetToMeshCollider(GameObject _planet)
    {
        if (_planet.GetComponent<SphereCollider>() != null && _planet.GetComponent<MeshCollider>() != null)
        {
            _planet.GetComponent<MeshCollider>().enabled = true;
            _planet.GetComponent<SphereCollider>().enabled = false;
        }
        else
        {
            if (_planet.GetComponent<SphereCollider>() == null)
            {
                Debug.Log("Planet does not have SphereCollider.");
            }
            if (_planet.GetComponent<MeshCollider>() == null)
            {
                Debug.Log("Planet does not have MeshCollider.");
            }
        }
    }

    public int GetCurrentGameRound()
    {
        return m_gameRoundCounter;
    }

    public GameObject GetSolarSystem()
    {
        return m_solarSystem;
    }

    public GameObject[] GetAllPlanetGameObjects() 
    {
        return m_GO_planets;
    }

    public CelestialBody[] GetAllPlanetCelestialBodies()
    {
        return m_CB_planets;
    }

    public GameObject GetInputManager()
    {
        return m_inputManager;
    }

    /// <summary>
    /// A local player whose status is Active takes priority, and the first one in list order wins.
    /// m_activePlayer is only a fallback, which applies while no local player is Active, for
    /// example while waiting for remote players or during the action phase.
    /// </summary>
    public PlayerData GetActivePlayer()
    {
        for (int i = 0; i < m_localPlayers.Count; i++)
        {
            if (m_localPlayers[i].GetPlayerActiveStatus() == PlayerData.PlayerTurnStatus.Active)
            {
                return m_localPlayers[i];
            }
        }
        return m_activePlayer;
    }

    /// <summary>
    /// Gets a PlayerData by a unique network Id or null if the ID cannot be matched to any player,
    /// which is a warning. If an invalid player ID was used, a warning and a backtrace should be
    /// recorded in the log file with the ERROR severity.
    /// </summary>
    /// <param name="_playerNetworkId">The network ID of the player to get.</param>
    /// <returns>The player matching the network ID, or null if the player ID couldn't be matched.</returns>
    public PlayerData GetPlayerData(Identifier _playerNetworkId)
    {
        for (int i = 0; i < m_players.Count; ++i)
        {
            if (_playerNetworkId == m_players[i].PlayerNetworkID)
            {
                return m_players[i];
            }
        }
        Debug.LogError("ERROR:No player network id found with: " + _playerNetworkId.ID);
        // return null to user on exist condition
        return null;
    }

    public List<GameObject> GetNonActivePlayerPlanets()
    {
        return m_nonActivePlayerPlanets;
    }

    public List<PlayerData> GetAllPlayers()
    {
        return m_players;
    }

    public List<GameObject> GetAllPlayerPlanets()
    {
        return m_allPlayerPlanets;
    }

    public Targeting GetTargeting()
    {
        return CurrentTargetingManager;
    }

    /// <summary>
    /// Handler for a message received from the network when a remote player has ended
    /// their turn. When the turn of a remote player has ended, we should set their player
    /// turn status to be finished and check if everyone is finished.
    /// </summary>
    /// <param name="playerId">The network ID of the player who has ended their turn.</param>
    private void endRemotePlayerTurn(Identifier playerId)
    {
        // An unknown ID is logged, but the all-finished check still runs.
        PlayerData remotePlayer = m_remotePlayers.Find(delegate(PlayerData _player)
        {
            return _player.PlayerNetworkID == playerId;
        });

        if (remotePlayer != null)
        {
            remotePlayer.SetPlayerActiveStatus(PlayerData.PlayerTurnStatus.Finished);
        }
        else
        {
            m_logger.BufferWarning("A remote player with an ID that wasn't found in the collection of " + 
                                   "remote players reportedly ended their turn. Probably a bug somewhere, " +
                                   "possibly problems with the network. Invalid player ID: " + playerId.ToString() +".");
        }
        areAllPlayersFinished();
    }
    /// <summary> Gets info about whose turn  It is, or if the GameManager is waiting for other players to finsih.</summary>
    /// <returns> TurnStatus describing curretn game round status </returns>
    public TurnStatus GetCurrentTurnStatus()
    {
        return m_currentTurnStatus;
    }
    /// <summary>Switch to the first waiting player or if none possible switch to action mode</summary>
    /// <remarks> 
    /// In case of switching to another players turn the behaviour of the game manager will be different to ending the round
    /// </remarks>
    public void SwitchPlayerTurn()
    {
        // Colliders go back to spheres, and session updates are paused while turn state changes.
        // Line 732 turns updates back on for every path through this method.
        SwitchValidPlanetsToSphereColliders();//Switch planet colliders to Spheres for Faster Calculations
        m_gameSessionActive = false;//Stop game session update
        // The ActionMode branch starts a new round of turns. Every player is set to Waiting, and
        // then only the first local player becomes Active. This assumes m_localPlayers has at
        // least one entry.
        if (m_currentTurnStatus == TurnStatus.ActionMode)
        {//This condition is exited to allow only local players to input after their round has begann
            //Disable remote operations until first round starts
            foreach (PlayerData p in m_players)
            {
                p.SetPlayerActiveStatus(PlayerData.PlayerTurnStatus.Waiting);
            }
            // set first player in hotseat instead of all. others are being processed at handleInputState
            m_localPlayers[0].SetPlayerActiveStatus(PlayerData.PlayerTurnStatus.Active);
            m_activePlayer = m_localPlayers[0];
            // start initial turn
            TurnStartInit();
            m_nonActivePlayerPlanets = buildPlayerPlanetListExcludingPlayer(m_localPlayers[0].PlayerNetworkID);
            m_currentTurnStatus = TurnStatus.PlayersActiveMode;
            m_solarSystem.GetComponent<SolarSystemScript>().TogglePlanetsMoving(false);
            // This keeps the counter far below m_ActionPhaseDuration, so GameSessionUpdate does
            // not start a new round from any value left over from the last action phase.
            m_actionPhaseCounter = -10000;

            // Clearing m_roundSkipped at the start of each player phase lets the auto-skip in
            // GameManagerUpdate fire again as long as m_turnsToSkipAtStart is above zero.
            if (m_turnsToSkipAtStart > 0 && !m_isHotSeatGame)
            {//Reset the state so that the next one can make the first change after if he wants to change planets
                m_roundSkipped = false;
            }
        }
        else if (m_currentTurnStatus == TurnStatus.PlayersActiveMode)
        {
            //have to clean the event log manager
            m_activePlayer.GetPlayerEventLogManager().DismissAllEvents();

            // The previous player is fetched before any status changes, because GetActivePlayer
            // looks for the local player that is still Active.
            PlayerData prevPlayer = GetActivePlayer();
            prevPlayer.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().GetSetActivePlayerPlanet = false;
            prevPlayer.SetPlayerActiveStatus(PlayerData.PlayerTurnStatus.Finished);

            // End-of-turn processing runs for the player whose turn just ended, before the next
            // player is chosen.
            GetSolarSystem().GetComponent<SolarSystemScript>().ProcessEndOfTurn(prevPlayer.PlayerNetworkID);

            GUI_Manager.GetInstance().GetTimeSlider().SetSliderValue(0.0f);
            CurrentTimeStateHandler.MoveInTime(0.0f);
            // This is true only when every player, local and remote, is Finished. In that case the
            // round waits for the network instead of moving to another local player.
            bool funnelToWaitViewFlag = areAllPlayersFinished();
            //If there is player who hasnt finished set him as active player
            if (!funnelToWaitViewFlag)
            {
                bool localPlayersAllFinished = m_localPlayers.TrueForAll(delegate(PlayerData _player)
                {
                    return _player.GetPlayerActiveStatus() == PlayerData.PlayerTurnStatus.Finished;
                });
                // switch players until all locals are finished
                if (!localPlayersAllFinished)
                {
                    // The next local player is the first one still Waiting, in list order.
                    // Hot-seat turns therefore follow the order in which players were added in
                    // InitPlayers.
                    PlayerData nextPlayer = m_localPlayers.Find(delegate(PlayerData _player)
                    {
                        return _player.GetPlayerActiveStatus() == PlayerData.PlayerTurnStatus.Waiting;
                    });

                    if (nextPlayer != null)
                    {
                        nextPlayer.SetPlayerActiveStatus(PlayerData.PlayerTurnStatus.Active);
                        m_activePlayer = nextPlayer;
                        //Start whatever happens at the start of next players turn
                        TurnStartInit();
                        m_nonActivePlayerPlanets = buildPlayerPlanetListExcludingPlayer(nextPlayer.PlayerNetworkID);
                    }
                    else
                    {
                        m_logger.BufferError("All local players weren't supposed to be finished, but a player with a waiting status " +
                                             "was not found. Was a new PlayerTurnStatus option added that confused the system?");
                    }
                }
                else
                {
                    // all local players finished
                    // switch to wait view
                    m_currentTurnStatus = TurnStatus.WaitingRemotePlayers;
                    CurrentViewManager.MoveToState(ViewManager.GameView.WaitingRemotePlayersView);
                    m_waitNotification = GUI_Manager.GetInstance().GetMessageSystem().InitToggleMessage("(1)Waiting for other players...");
                    SwitchValidPlanetsToSphereColliders();
                    // Only network games consume start-skip turns. Hot-seat games never skip.
                    if (m_turnsToSkipAtStart > 0 && !m_isHotSeatGame) //If we are wootking on a network game block
                    {//Allow one round to pass so the player can make the first change him/herself
                        m_roundSkipped = true;
                        m_turnsToSkipAtStart--;
                        Debug.Log("players turns skipped");
                        WaitNotificationMessage("Waiting for players to join the game...");
                    }
                }
            }
            else
            {
                CurrentViewManager.MoveToState(ViewManager.GameView.WaitingRemotePlayersView);
                GUI_Manager.GetInstance().GetTimeSlider().SetSliderValue(0.0f);
                CurrentTimeStateHandler.MoveInTime(0.0f);
                if (m_turnsToSkipAtStart > 0 && !m_isHotSeatGame) //If we are wootking on a network game block
                {//Allow one round to pass so the player can make the first change him/herself
                    m_roundSkipped = true;
                    m_turnsToSkipAtStart--;
                    WaitNotificationMessage("Waiting for players to join the game...");
                }
            }

            ProcessNewBuildingUpgrades();
            // The network's end-of-turn step runs after all local bookkeeping for the finished
            // player is done.
            m_network.ProcessEndOfTurn();
        }

        m_gameSessionActive = true;
    }

    /// <summary> Creates a list of non active planets by filtering the given player's planets.</summary>
    private List<GameObject> buildPlayerPlanetListExcludingPlayer(Identifier excludedPlayerId)
    {
        List<GameObject> playerPlanetList = new List<GameObject>();
        // Unowned planets are never included, whatever their index.
        for (int i = 0; i < m_CB_planets.Length; i++)
        {
            if (m_CB_planets[i].GetSetPlanetOwner != null)
            {
                if (m_CB_planets[i].GetSetPlanetOwner.PlayerNetworkID != excludedPlayerId)
                {
                    playerPlanetList.Add(m_GO_planets[i]);
                }
            }
        }
        return playerPlanetList;
    }

    /// <summary> Checks whether all players have finished their turns</summary>
    /// <returns>True when all players have ended their turns</returns>
    private bool areAllPlayersFinished()
    {

        bool funnelToWaitViewFlag = true;

        for (int i = 0; i < m_players.Count; i++)
        {
            if (m_players[i].GetPlayerActiveStatus() != PlayerData.PlayerTurnStatus.Finished)
            {
                funnelToWaitViewFlag = false;
                break;
            }
        }

        if (funnelToWaitViewFlag)
        {


        }
        return funnelToWaitViewFlag;
    }
    /// <summary> Moves the state of the game from wait/player turn mode to action mode</summary>
    public void StartActionMode()
    {
        // we don't need that notification anymore so destroy it
        if (m_waitNotification != null)
        {
            m_waitNotification.MarkAsDead();
        }
        m_network.SetActionviewStateForNetwork(true);
        m_currentTurnStatus = TurnStatus.ActionMode;
        m_solarSystem.GetComponent<SolarSystemScript>().TogglePlanetsMoving(true);
        //All player input should be disabled by turn status not being at players turn mode
    }
    /// <summary> Checks whether the game is in competitive or hotseat mode</summary>
    /// <returns> True if in hotseat </returns>
    public bool GetIsHotseatMode()
    {
        if (m_remotePlayers.Count > 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>Goes through all players checking if they lost, passing the result to all players</summary>
    public void CheckForEndCondition()
    {
        // restAmount counts players who have lost. It is never read.
        int restAmount = 0;//variable for checking who won 
        for (int p = 0; p < m_players.Count; p++)
        {

            //check if lost
            if (checkHasPlayerLost(m_players[p]))
            {
                restAmount++;
                //Check whether we are in urgent Hotseat remotion mode
                if (m_localPlayers.Count > 1)
                {
                    removeHotseatPlayer(m_players[p]);
                    p--; // the next player moved into this index
                    //if we are the last one
                    if (m_localPlayers.Count == 1)
                    {
                        string playerName = m_localPlayers[0].GetPlayerListName();
                        LoadVictoryScreenWithMessage(playerName);
                    }
                }
                //Check if we are the lost local player
                else if (m_localPlayers.Contains(m_players[p]))
                {
                    LoadDefeatedScreenWithMessage("You have suffered a defeat.");
                }
            }
        }
    }

    /// <summary> Removes a local player from competitive mode. </summary>
    /// <param name="lostPlayer"> Reference to a defeated local instance </param>
    private void removeHotseatPlayer(PlayerData lostPlayer)
    {
        string playerName = lostPlayer.GetPlayerListName();
        Color playerColor = lostPlayer.GetPlayerPlanet().GetComponent<CelestialBody>().GetOrbitColor();
        m_localPlayers.Remove(lostPlayer);

        m_players.Remove(lostPlayer);
        m_remotePlayers.Remove(lostPlayer);
        GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage, "Player " + playerName + " has been defeated.");
        lostPlayer.GetPlayerPlanet().GetComponent<CelestialBody>().SetOrbitColor(m_solarSystem.GetComponent<SolarSystemScript>().OrbitColorNeutralPlanet);

        for (int i = 0; i < m_players.Count; ++i)
        {
            m_players[i].GetPlayerEventLogManager().AddInfoEvent(EventLog_BaseEvent.EventSubCategory.Generic,
                                                                    1,
                                                                    "Player " + playerName + " has been defeated",
                                                                    string.Empty,
                                                                    EventLog_BaseEvent.EventIconType.enemy_Destroyed_event,
                                                                    playerColor);
        }

        // update the launched server condition
        m_network.RemoveHotseatPlayerFromServerList(lostPlayer.PlayerNetworkID);
    }
    /// <summary>Opens up a Failure screen with given message</summary>
    public void LoadDefeatedScreenWithMessage(string message)
    {
        // Requires an object tagged "VictoryText" in the scene. Otherwise GetComponent is called
        // on null.
        GameObject go = GameObject.FindGameObjectWithTag("VictoryText");
        VictoryText txt = go.GetComponent<VictoryText>();
        if (txt != null)
        {
            txt.GameEndText = message;
        }

        // set the disconnect message correctly to defeat
        m_network.ChangeServerClosingMessage(NetworkClosingMessages.reason.Defeated.ToString());

        Application.LoadLevel("DefeatScreen");
    }
    /// <summary>Opens up a Victory screen with given message</summary>
    private void LoadVictoryScreenWithMessage(string message)
    {
        GameObject go = GameObject.FindGameObjectWithTag("VictoryText");
        VictoryText txt = go.GetComponent<VictoryText>();
        if (txt != null)
        {
            txt.GameEndText = message;
        }

        // set the disconnect message correctly to victory
        m_network.ChangeServerClosingMessage(NetworkClosingMessages.reason.Won.ToString());

        Application.LoadLevel("VictoryScreen");
    }
    /// <summary> Checks whether a given player has lost and sets the state accordingly</summary>
    private bool checkHasPlayerLost(PlayerData player)
    {
        int combinedMaterials = 0;//used to check whether to display sell perk of not
        bool planetsAlive = false;
        bool hasLost = false;//return state of hasLost
        // A player has lost once no BuildingCityScript on their home planet reports itself alive.
        // A planet with no city buildings counts as lost.
        List<GameObject> planetBuildings = player.GetPlayerPlanet().GetComponent<CelestialBody>().GetBuildinglist();
        List<GameObject> cities = player.GetPlayerColonies();
        for (int k = 0; k < planetBuildings.Count; k++)
        {
            if (planetBuildings[k].GetComponent<BuildingCityScript>() != null)
            {
                if (planetBuildings[k].GetComponent<BuildingCityScript>().GetIsBuildingAlive())
                {
                    planetsAlive = true;
                }
            }
        }
        // combinedMaterials is added up here but is not used in the result.
        for (int z = 0; z < cities.Count; z++)
        {
            combinedMaterials += cities[z].GetComponent<CelestialBody>().GetCurrentMaterialPool();
        }
        combinedMaterials += player.GetPlayerPlanet().GetComponent<CelestialBody>().GetCurrentMaterialPool();
        combinedMaterials += player.GetPlayerMaterial();
        if (!planetsAlive)
        {
            hasLost = true;
        }
        return hasLost;
    }
    /// <summary>Updates the game state depending on the current input</summary>
    /// <param name="deltaTime"> The time since the last update occaissioned</param>
    public void GameManagerUpdate(float deltaTime)
    {
        // The first update sets the opening view and, in network games only, creates the chat box.
        // This is done here rather than in InitGameManager.
        if (!m_firstUpdateRun)
        {
            CurrentViewManager.MoveToState(ViewManager.GameView.PlayerOverView);
            if (m_remotePlayers.Count > 0)
            {
                InitMultiplayerChatBox();
            }
            m_firstUpdateRun = true;
        }

        // In network games, while start-skip turns remain and the current skip has not been taken,
        // the local turn is ended automatically. This lets the first round pass without input.
        // SwitchPlayerTurn sets m_roundSkipped and lowers m_turnsToSkipAtStart when the wait view
        // is reached, which stops this from repeating.
        if (!m_isHotSeatGame && m_turnsToSkipAtStart > 0 && m_currentTurnStatus == TurnStatus.PlayersActiveMode && !m_roundSkipped)
        {
            SwitchPlayerTurn();
        }

        m_inputManager.GetComponent<InputManager>().InputManagerUpdate();
        GameSessionUpdate(m_gameSessionActive, deltaTime);
        CurrentViewManager.ViewManagerUpdate(GetActivePlayer());
        CurrentTargetingManager.TargetingController(GetActivePlayer());
        GUI_Manager.GetInstance().GUI_ManagerUpdate();
        SoundManager.GetCurrentSoundManager().SoundManagerUpdate();
        m_solarSystem.GetComponent<SolarSystemScript>().SolarsystemUpdate();
        TargetingViewUpdate();
        m_network.UpdateNetwork(deltaTime);
        LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.Update();

        // Check for button triggers if the game is running (not in the waiting states).
        if (CurrentViewManager.GetCurrentGameView() != ViewManager.GameView.OfflineView &&
            CurrentViewManager.GetCurrentGameView() != ViewManager.GameView.WaitingRemotePlayersView)
        {
            if (InputManager.CommandPressed(InputCommand.BUILD_VIEW))
            {
                SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
                CurrentViewManager.MoveToState(ViewManager.GameView.BuildView);
            }
            if (InputManager.CommandPressed(InputCommand.OVER_VIEW))
            {
                SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
                CurrentViewManager.MoveToState(ViewManager.GameView.OverView);
            }
            if (InputManager.CommandPressed(InputCommand.INTELLIGENCE_VIEW))
            {
                SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
                CurrentViewManager.MoveToState(ViewManager.GameView.IntelligenceView);
            }
            if (InputManager.CommandPressed(InputCommand.TARGETING_VIEW))
            {
                SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
                CurrentViewManager.MoveToState(ViewManager.GameView.TargetingView);
            }
            if (InputManager.CommandPressed(InputCommand.TECH_TREE_VIEW))
            {
                SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
                CurrentViewManager.MoveToState(ViewManager.GameView.TechTreeView);
            }
        }
        // The menu key first cancels a chat message being written, then closes an open chat
        // window, and only then opens the pause menu.
        if (InputManager.CommandPressed(InputCommand.MENU))
        {
            if (isChatEnabled)
            {
                //if we are currently writing a chat message
                if (WritingChatMessage)
                {
                    GUI_Manager.GetInstance().GetChatBoxUI().CancelMessageWriting();
                }
                //else if the chat window is currently open
                else if (IsChatOpen())
                {
                    GUI_Manager.GetInstance().GetChatBoxUI().TogglePosition();
                }
                //else open the pause menu
                else
                {
                    GUI_Manager.GetInstance().GetPauseMenu().InitPauseMenu();
                }
            }
            else
            {
                GUI_Manager.GetInstance().GetPauseMenu().InitPauseMenu();
            }
        }
        if (InputManager.CommandPressed(InputCommand.ENABLE_CHAT) && isChatEnabled)
        {
            if (WritingChatMessage)
            {
                GUI_Manager.GetInstance().GetChatBoxUI().CheckMessage();
            }
            else
            {
                GUI_Manager.GetInstance().GetChatBoxUI().LateChatEnable();
            }
        }

        // Event logs are updated for every player, not only the active one, so timed events keep
        // running for players who are waiting.
        for (int i = 0; i < m_players.Count; i++)
        {
            // update active player event log manager update content
            m_players[i].GetPlayerEventLogManager().UpdateEventManager(deltaTime);
        }

        // update active AI player
        if (m_activePlayer.m_playerIsAI && m_activePlayer.GetPlayerActiveStatus() != PlayerData.PlayerTurnStatus.Finished)
        {
            // The AI is stepped up to 10 times per frame. The active and finished checks are
            // repeated on each step because UpdateAI may end the AI's turn partway through, and
            // that can change m_activePlayer.
            for (int aiUpdateCount = 0; aiUpdateCount < 10; ++aiUpdateCount)
            {
                if (m_activePlayer.m_playerIsAI && m_activePlayer.GetPlayerActiveStatus() != PlayerData.PlayerTurnStatus.Finished)
                {
                    m_activePlayer.m_playerAICore.UpdateAI();
                }
            }
        }
    }

    private bool WritingChatMessage = false;
    private bool isChatEnabled = false;

    /// <summary>
    /// Disable all GameInput when the player is writing a chat message
    /// </summary>
    /// <param name="state"></param>
    public void IsWritingChatMessage(bool state)
    {
        WritingChatMessage = state;
        // Game input is turned off for as long as a chat message is being written.
        InputManager.SetInputManagerStatus(!state);
    }

    /// <summary>
    /// Check if the player is currently writing a chat message or not
    /// </summary>
    /// <returns></returns>
    public bool GetIsWritingChatMessage()
    {
        return WritingChatMessage;
    }

    /// <summary>
    /// Check if the chat window is currently open
    /// </summary>
    /// <returns></returns>
    public bool IsChatOpen()
    {
        return GUI_Manager.GetInstance().GetChatBoxUI().GetChatState();
    }

    /// <summary> Clears all input buffers</summary>
    public void ClearBuffers()
    {
        InputManager.ResetInputStates();
    }

    private bool m_AIisEnabled = false;

    private void TargetingViewUpdate()
    {
        if (CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.TargetingView)
        {

        }
    }

    /// <summary> Updates the solarsystem if game is running</summary>
    private void GameSessionUpdate(bool isGameSessionActive, float deltaTime)
    {
        // Session updates, including the action-phase timer, are paused while a chat message is
        // being written.
        if (isGameSessionActive && !WritingChatMessage)
        {
            DebugInputs();
            if (m_currentTurnStatus == TurnStatus.PlayersActiveMode)
            {
                if (CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.OfflineView)
                {
                }
            }
            else if (m_currentTurnStatus == TurnStatus.ActionMode)
            {
                if (CurrentViewManager.GetCurrentGameView() != ViewManager.GameView.OfflineView)
                {
                    CurrentViewManager.MoveToState(ViewManager.GameView.ActionView);
                }

                // Once the action phase has lasted longer than m_ActionPhaseDuration seconds (0.01
                // by default), a new round starts. GameRoundStartInit runs first so the round
                // counter, buildings and player resources are refreshed before SwitchPlayerTurn
                // hands control to the first local player.
                if (m_actionPhaseCounter > m_ActionPhaseDuration)
                {
                    m_actionPhaseCounter = -10000;
                    GameRoundStartInit();
                    SwitchPlayerTurn();
                }
                m_actionPhaseCounter += 1 * deltaTime;
            }
        }
        else
        {

        }
    }

    private void DebugInputs()
    {
    }


    /// <summary> Inits player by finding the planets with 'PlayerPlanetScript' attatched and destroys the rest</summary>
    private void InitPlayers(SceneTransitionStorage _t)
    {
        
        // Planets are assigned in m_GO_planets order. Player order in m_players, which decides
        // hot-seat turn order, name slices and host promotion, comes from this loop.
        for (int i = 0; i < m_GO_planets.Length; i++)
        {
            if (m_GO_planets[i].GetComponent<PlayerPlanetScript>() != null)
            {
                // The GetSetPlayerPlanet flag makes sure a planet is claimed only once, even if
                // InitPlayers is run again.
                if (!m_GO_planets[i].GetComponent<PlayerPlanetScript>().GetSetPlayerPlanet)
                {
                    bool isLocalPlayer = true;

                    // see if this planet matches with a local player ID
                    MultiplayerPlayer player = _t.LocalPlayers.Find(delegate(MultiplayerPlayer _player)
                    {
                        return _player.PlayerId == m_GO_planets[i].GetComponent<PlayerPlanetScript>().HomeOwnerNetworkID;
                    });

                    // if no local player found with that ID, try to match with remote players and
                    // set isLocalPlayer to false in that case
                    if (player == null)
                    {
                        player = _t.RemotePlayers.Find(delegate(MultiplayerPlayer _player)
                        {
                            return _player.PlayerId == m_GO_planets[i].GetComponent<PlayerPlanetScript>().HomeOwnerNetworkID;
                        });
                        isLocalPlayer = false;
                    }

                    if (player == null)
                    {
                        m_logger.BufferError("Player planet was assigned an owner that couldn't be found. Possibly a bug somewhere in solar system generation or " +
                                             "network code. Planet " + m_GO_planets[i].GetComponent<PlayerPlanetScript>().PlanetNetworkID +
                                             " was assigned player " + m_GO_planets[i].GetComponent<PlayerPlanetScript>().HomeOwnerNetworkID + ".");
                        continue;
                    }

                    PlayerData currentPlayer = new PlayerData(player.PlayerId);
                    currentPlayer.InitPlayerData(_t);
                    // move player list name from data handler to player data as the full name from data could be too long
                    currentPlayer.SetPlayerListName(player.PlayerName);

                    currentPlayer.SetPlayerActiveStatus(PlayerData.PlayerTurnStatus.Waiting);

                    currentPlayer.SetPlayerPlanet(m_GO_planets[i]);
                    currentPlayer.AddMaterialsToPlayer(0, currentPlayer.GetPlayerDataHandler().GetPlayerStartValues().Start_material, 0, 0, 0);
                    currentPlayer.AddBaseEnergyPerTurn(currentPlayer.GetPlayerDataHandler().GetPlayerStartValues().Base_energy_per_turn);
                    m_players.Add(currentPlayer);
                    if (isLocalPlayer)
                    {
                        m_localPlayers.Add(currentPlayer);
                        currentPlayer.SetPlayerAI(m_AIisEnabled);
                    }
                    else
                    {
                        // A single remote player is enough to make this a network game. This
                        // affects the start-skip logic in SwitchPlayerTurn and GameManagerUpdate.
                        m_isHotSeatGame = false;
                        m_remotePlayers.Add(currentPlayer);
                    }
                    m_GO_planets[i].GetComponent<PlayerPlanetScript>().GetSetPlayerPlanet = true;
                    m_allPlayerPlanets.Add(m_GO_planets[i]);
                }
            }
        }
        // The first player in m_players starts out Active. If no planet was matched to a player,
        // m_players is empty and this throws.
        m_activePlayer = m_players[0];
        m_activePlayer.SetPlayerActiveStatus(PlayerData.PlayerTurnStatus.Active);

    }
    /// <summary>Initializes start of the players turn</summary>
    private void TurnStartInit()
    {
        if (GameManagerReady)
        {
            CurrentViewManager.MoveToState(ViewManager.GameView.PlayerOverView);
            ActivePlayerEventLogUpdate();
            UpdateResourceUI();
            GUI_Manager.GetInstance().GetTimeSlider().SetSliderValue(0.0f);
            CurrentTimeStateHandler.MoveInTime(0.0f);
            //Update building UI at the start in case no new commands get issued until the end of the round
            CurrentPlayerTurnChanged();

            // Turn announcements are shown only when several local players share this machine.
            if (m_localPlayers.Count > 1)
            {
                GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,
                                                                                            m_activePlayer.GetPlayerListName() + "'s turn.");
            }

            for (int i = 0; i < m_CB_planets.Length; i++) {
                m_CB_planets[i].TurnStartUpdate();
            }
        }
    }

    public void GameRoundStartInit()
    {
        // Where the action phase has ended, the round begins: the time slider replays from here.
        CurrentTimeStateHandler.SaveTimeState();
        m_network.PlayerStartingTurn();
        m_network.SetActionviewStateForNetwork(false);

        // At the round start, this clears the new building upgrades.
        m_buildingsWithNewUpgrades.Clear();

        // The round counter goes up before buildings and players get their round-start updates.
        m_gameRoundCounter++;
        for (int i = 0; i < m_GO_planets.Length; i++)
        {
            // Dead buildings are removed before the round update, so only living buildings get it.
            m_GO_planets[i].GetComponent<CelestialBody>().CleanDeadBuildings();
            m_GO_planets[i].GetComponent<CelestialBody>().RoundStartUpdateBuildings();
            if (m_GO_planets[i].GetComponent<PlayerPlanetScript>())
            {
                m_GO_planets[i].GetComponent<PlayerPlanetScript>().PlayerNameTextPrefab.GetComponent<PlanetOwnerNameScript>().UpdatePlanetText();
                // Power grids are rebuilt every round from the planet's current building list.
                m_GO_planets[i].GetComponent<PlayerPlanetScript>().PowerGrid.RebuildPowergrids(m_GO_planets[i].GetComponent<PlayerPlanetScript>().GetBuildinglist());
            }
        }
        for (int i = 0; i < m_players.Count; i++)
        {
            m_players[i].PlayerRoundStart();
        }

        // The chat box exists only in network games.
        if(GUI_Manager.GetInstance().GetChatBoxUI() != null)
        {
            GUI_Manager.GetInstance().GetChatBoxUI().ResetPlayerChatStates();
        }

        CurrentGameRoundChanged();
    }
    /// <summary>Handles dropping players from the game when they leave/disconnect</summary>
    /// <param name="leavingPlayerId"> The ID of the leaving player</param>
    private void handlePlayerLeaving(Identifier leavingPlayerId)
    {
        PlayerData leavingPlayer = m_players.Find(delegate(PlayerData _player)
            {
                return _player.PlayerNetworkID == leavingPlayerId;
            });
        
        // The planet is recoloured before the player is removed from m_players, because
        // GetPlayerData only searches that list. If the ID is not found, GetPlayerData logs an
        // error and returns null.
        GetPlayerData(leavingPlayerId).GetPlayerPlanet().GetComponent<CelestialBody>().SetOrbitColor(m_solarSystem.GetComponent<SolarSystemScript>().OrbitColorNeutralPlanet);

        if (leavingPlayer != null)
        {
            m_remotePlayers.Remove(leavingPlayer);
            m_localPlayers.Remove(leavingPlayer);
            m_players.Remove(leavingPlayer);
        }

        // When at most one player remains, the game ends. If anyone was defeated or surrendered,
        // the remaining local player is shown victory. This needs m_localPlayers to be non-empty.
        // Otherwise the game goes to the disconnect dialog, which also calls CleanUp.
        if (m_players.Count <= 1)
        {
            if (m_defeatedPlayers >= 1 || m_surrenderedPlayers >= 1)
            {
                LoadVictoryScreenWithMessage(m_localPlayers[0].GetPlayerListName());
            }
            else
            {
                moveToDisconnectDialog();
            }
        }
    }
    /// <summary> Event for when a player has disconnected unexpectedly. </summary>
    /// <param name="disconnectedPlayerId"> The ID of the disconnecting player</param>
    private void handleDisconnectPlayer(Identifier disconnectedPlayerId)
    {
        m_disconnectedPlayers++;
        string playerName = getPlayerNameByNetworkId(disconnectedPlayerId);
        GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.errormessage,
                                                                                   "Player " + playerName + " has disconnected.",
                                                                                   7);
        receiveChatMessage(disconnectedPlayerId, "player_disconnect", true, true);

        // exit or close as a graceful exit when the last player is leaving
        handlePlayerLeaving(disconnectedPlayerId);
    }
    /// <summary> Event for when a host has disconnected unexpectedly. </summary>
    /// <remarks> Promotes the next active player to the new host.
    ///     If no active players exist (players haven't started their turns, then no need to do that,
    ///     as no next turns will come) </remarks>
    /// <param name="disconnectedHostId"> The ID of the disconnecting player</param>
    private void handleDisconnectHost(Identifier disconnectedHostId)
    {
        m_disconnectedPlayers++;
        
        // handleDisconnectPlayer raises m_disconnectedPlayers as well, so each host disconnect
        // adds 2 to the counter.
        handleDisconnectPlayer(disconnectedHostId);
        
        // Promotion runs only after the leaving player has been removed, so m_players[0] is always
        // a remaining player. It is skipped when one player or none is left.
        if (!isLastPlayer())
        {
            // The new host ID is rebuilt from the string form of the remaining player's ID, rather
            // than passing that player's Identifier on.
            Identifier p_newHostId = new Identifier(m_players[0].PlayerNetworkID.ToString());
            Debug.Log("Promoting " + m_players[0].GetPlayerListName() + " to Host.");

            GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,
                                                                                   "Promoting " + m_players[0].GetPlayerListName() + " to new Host.",
                                                                                   7);

            m_network.TellServerToPromoteGuestToHost(p_newHostId);
        }
    }
    /// <summary> Event for when a player has been defeated. </summary>
    /// <param name="defeatedPlayerId"> The ID of the defeated player</param>
    private void handleDefeatedPlayer(Identifier defeatedPlayerId)
    {
        m_defeatedPlayers++;
        string playerName = getPlayerNameByNetworkId(defeatedPlayerId);
        GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,
                                                                                    "Player " + playerName + " has been defeated.",
                                                                                    7);
        receiveChatMessage(defeatedPlayerId, "player_defeat", true, true);

        Color playerColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        playerColor = GetPlayerData(defeatedPlayerId).GetPlayerPlanet().GetComponent<CelestialBody>().GetOrbitColor();
        // The defeat entry goes only into the event log of m_activePlayer, unlike
        // removeHotseatPlayer, which informs every player.
        m_activePlayer.GetPlayerEventLogManager().AddInfoEvent(EventLog_BaseEvent.EventSubCategory.Generic,
                                                                    1,
                                                                    "Player " + playerName + " has been defeated",
                                                                    string.Empty,
                                                                    EventLog_BaseEvent.EventIconType.enemy_Destroyed_event,
                                                                    playerColor);

        // exit or close as a graceful exit when the last player is defeated
        handlePlayerLeaving(defeatedPlayerId);
    }
    /// <summary> Event for when a host has been defeated. </summary>
    /// <remarks> Promotes the next active player to the new host.
    ///     If no active players exist (players haven't started their turns, then no need to do that,
    ///     as no next turns will come) </remarks>
    /// <param name="defeatedHostId"> The ID of the defeated player</param>
    private void handleDefeatedHost(Identifier defeatedHostId)
    {
        m_defeatedPlayers++;
        string playerName = getPlayerNameByNetworkId(defeatedHostId);
        GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,
                                                                                    "Player " + playerName + " has been defeated.",
                                                                                    7);
        receiveChatMessage(defeatedHostId, "player_defeat", true, true);

        Color playerColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        playerColor = GetPlayerData(defeatedHostId).GetPlayerPlanet().GetComponent<CelestialBody>().GetOrbitColor();
        m_activePlayer.GetPlayerEventLogManager().AddInfoEvent(EventLog_BaseEvent.EventSubCategory.Generic,
                                                                    1,
                                                                    "Player " + playerName + " has been defeated",
                                                                    string.Empty,
                                                                    EventLog_BaseEvent.EventIconType.enemy_Destroyed_event,
                                                                    playerColor);

        // exit or close as a graceful exit when the last player is defeated
        handlePlayerLeaving(defeatedHostId);

        // now promote the next player to host in the proper place
        if (!isLastPlayer())
        {
            Identifier p_newHostId = new Identifier(m_players[0].PlayerNetworkID.ToString());
            Debug.Log("Promoting " + m_players[0].GetPlayerListName() + " to Host.");

            GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,
                                                                                   "Promoting " + m_players[0].GetPlayerListName() + " to new Host.",
                                                                                   7);

            m_network.TellServerToPromoteGuestToHost(p_newHostId);
        }
    }
    /// <summary> Event for when a player has surrendered. </summary>
    /// <param name="surrenderedPlayerId"> The ID of the surrendered player</param>
    private void handleSurrenderedPlayer(Identifier surrenderedPlayerId)
    {
        m_surrenderedPlayers++;
        string playerName = getPlayerNameByNetworkId(surrenderedPlayerId);
        GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,
                                                                                    "Player " + playerName + " has surrendered.",
                                                                                    7);
        receiveChatMessage(surrenderedPlayerId, "player_surrender", true, true);

        // exit or close as a graceful exit when the last player is surrendered
        handlePlayerLeaving(surrenderedPlayerId);
    }
    /// <summary> Event for when a host has surrendered. </summary>
    /// <remarks> Promotes the next active player to the new host.
    ///     If no active players exist (players haven't started their turns, then no need to do that,
    ///     as no next turns will come) </remarks>
    /// <param name="surrenderedHostId"> The ID of the surrendered player</param>
    private void handleSurrenderedHost(Identifier surrenderedHostId)
    {
        m_surrenderedPlayers++;
        string playerName = getPlayerNameByNetworkId(surrenderedHostId);
        // A surrendered host is announced with the same "has been defeated" text that a defeated
        // player gets. Only the chat key below marks it as a surrender.
        GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,
                                                                                    "Player " + playerName + " has been defeated.",
                                                                                    7);
        receiveChatMessage(surrenderedHostId, "player_surrender", true, true);

        // exit or close as a graceful exit when the last player is surrendered
        handlePlayerLeaving(surrenderedHostId);

        // now promote the next player to host in the proper place
        if (!isLastPlayer())
        {
            Identifier p_newHostId = new Identifier(m_players[0].PlayerNetworkID.ToString());
            Debug.Log("Promoting " + m_players[0].GetPlayerListName() + " to Host.");

            GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,
                                                                                   "Promoting " + m_players[0].GetPlayerListName() + " to new Host.",
                                                                                   7);

            m_network.TellServerToPromoteGuestToHost(p_newHostId);
        }
    }

    public void receiveChatMessage(Identifier senderId, string message, bool IsSystemMessage, bool localMessage)
    {
        string senderName = getPlayerNameByNetworkId(senderId);
        Color senderColor = getPlayerColorByNetworkId(senderId);

        ChatMessage receivedMessage = new ChatMessage(senderName, senderColor, message, IsSystemMessage);

        if (localMessage)
        {
            // System messages created locally are added only if the chat box exists, which is the
            // case in network games only.
            if (GUI_Manager.GetInstance().GetChatBoxUI() != null)
            {
                GUI_Manager.GetInstance().GetChatBoxUI().AddMessageToList(receivedMessage);
            }
        }
        else
        {
            for (int i = 0; i < m_localPlayers.Count; ++i)
            {
                // The message is added once for every local player that is not the sender. With
                // two such local players it is added twice, and with none it is not added.
                if (!m_localPlayers[i].PlayerNetworkID.Equals(senderId))
                {
                    GUI_Manager.GetInstance().GetChatBoxUI().AddMessageToList(receivedMessage);
                }
            }
        }
    }

    private void InitMultiplayerChatBox()
    {
        GUI_Manager.GetInstance().CreateChatBox();
        isChatEnabled = true;
        for (int i = 0; i < GetAllPlayers().Count; ++i)
        {
            string playerName = GetAllPlayers()[i].GetPlayerListName();
            Color playerColor = getPlayerColorByNetworkId(GetAllPlayers()[i].PlayerNetworkID);
            GUI_Manager.GetInstance().GetChatBoxUI().AddChatIconToPlayer(playerName, playerColor, i);
        }
    }

    private bool isLastPlayer()
    {
        bool foundLastPlayer = true;
        // Returns true when one player or none remains.
        if (m_players.Count > 1)
        {
            foundLastPlayer = false;
        }
        return foundLastPlayer;
    }

    private string getPlayerNameByNetworkId(Identifier playerNetworkId)
    {
        // If the ID is not found, the name is "Not Found". If two players share an ID, the last
        // match wins.
        string playerName = "Not Found";
        for (int i = 0; i < m_players.Count; ++i)
        {
            if (m_players[i].PlayerNetworkID.Equals(playerNetworkId))
            {
                playerName = m_players[i].GetPlayerListName();
            }
        }
        return playerName;
    }

    private Color getPlayerColorByNetworkId(Identifier playerNetworkId)
    {
        Color playerColor = Color.white;
        for (int i = 0; i < m_players.Count; ++i)
        {
            if (m_players[i].PlayerNetworkID.Equals(playerNetworkId))
            {
                // The orbit colour's alpha is forced to 1 so chat text stays fully visible. An
                // unknown ID gives white.
                playerColor = m_players[i].GetPlayerPlanet().GetComponent<CelestialBody>().GetOrbitColor();
                playerColor.a = 1.0f;
            }
        }
        return playerColor;
    }

    private void moveToDisconnectDialog()
    {
        CleanUp();
        Application.LoadLevel("DisconnectedDialog");
    }

    public LocalisationManager GetCurrentLocalisationManager()
    {
        return m_localisationManager;
    }

    /// <summary>Prints a debug message</summary>
    private void CustomDebugLog(string debugMessage)
    {
        Debug.Log(debugMessage + "\n");
    }

    public void WaitNotificationMessage(string message)
    {
        if (m_waitNotification != null)
        {
            m_waitNotification.SetMessage(message);
        }
    }
    /// <summary>Updates UI resource counters</summary>
    private void UpdateResourceUI()
    {
        if (GameManagerReady)
        {
            GUI_Manager.GetInstance().GUI_SwitchCurrentPlayerAndRound(m_activePlayer, m_gameRoundCounter);

            GUI_Manager.GetInstance().UpdatePlayerName();
            GUI_Manager.GetInstance().UpdateTurnStartRecources();
            GUI_Manager.GetInstance().GetEndTurnButton().UpdateEndTurnButtonText(
                m_localPlayers.TrueForAll(delegate(PlayerData _player)
                {
                    // True when every local player is either Finished or Active, meaning no local
                    // player is still Waiting.
                    return _player.GetPlayerActiveStatus() == PlayerData.PlayerTurnStatus.Finished ||
                            _player.GetPlayerActiveStatus() == PlayerData.PlayerTurnStatus.Active;
                }));
        }
    }
    /// <summary> Draws/stops drawing orbit lines</summary>
    public void TogglePlanetOrbitDraw(bool orbitsEnabled)
    {
        for (int i = 0; i < m_CB_planets.Length; i++)
        {
            m_GO_planets[i].GetComponent<LineRenderer>().enabled = orbitsEnabled;
        }

    }

    public BuildingBuilder GetBuildingBuilder()
    {
        return m_builder;
    }

    /// <summary>
    /// Removes the building form this machine and notifies others (the server)
    /// to remove the building from all machines.
    /// </summary>
    /// <param name="_removedBuilding">The building to destroy with all known machines.</param>
    /// <param name="_wasSold">Were the materials used for destroying refunded.</param>
    public void NetworkRemoveBuilding(GameObject _removedBuilding, bool _wasSold)
    {
        // tell server (and inform all clients) to destroy the building
        NetworkMultiplayer.TellServerBuildingWasSold(_removedBuilding);

        // remove local GO
        _removedBuilding.GetComponent<BaseBuilding>().RemoveBuilding(_wasSold);
        
    }

    /// <summary>
    /// Transfer remote changes in the player data to other machines. Note,
    /// that the use of this transfer needs to be limited, as it's quite a big
    /// chunk of data to transfer. (ie. now once every turn change or other critical
    /// player variable change - not something that would happen dozen times a second).
    /// </summary>
    /// <param name="playerData">The synchronized player data to broadcast to other machines.</param>
    public void NetworkSyncPlayerData(PlayerData playerData)
    {
        NetworkMultiplayer.TellServerPlayerDataUpdates(playerData);
    }

    /// <summary>
    /// Sets a disconnect message that is used in the gameplay network context.
    /// </summary>
    /// <param name="reason"></param>
    public void NetworkSetDisconnectMessage(NetworkClosingMessages.reason reason)
    {
        m_network.ChangeServerClosingMessage(reason.ToString());
    }

    /// <summary> Send a message through the network </summary>
    public void NetworkSendChatMessage(string message, bool isSystemMessage)
    {
        m_network.SendChatMessageToServer(m_activePlayer.PlayerNetworkID, message, isSystemMessage);
        // The sender's own copy is added locally, because receiveChatMessage skips local senders
        // on the remote path.
        receiveChatMessage(m_activePlayer.PlayerNetworkID, message, isSystemMessage, true);
    }

    public delegate void EventGuiUpdateEvent();
    public delegate void GameRoundChanged();
    public delegate void PlayerTurnChanged();

    public enum TurnStatus { PlayersActiveMode, WaitingRemotePlayers, ActionMode };

    /// <summary>
    ///  Finds and assigns new buildings that have upgrades
    /// </summary>
    private void ProcessNewBuildingUpgrades()
    {
    }

    /// <summary>
    /// Method for adding a new buildings that have upgrades
    /// </summary>
    public void BuildingHasNewUpgrades(GameObject _building)
    {
    }
}
