using System;
using System.Collections.Generic;
using System.Net;
using Interplanetary.Internal;
using ServiceStack.Text;
using UnityEngine;


namespace Interplanetary
{
    /// <summary>
    /// Represents a co-operative multiplayer game session.
    /// Lobby state, e.g. which players are in the session, is changed by messages from the server.
    /// The player object that starts a session is stored as the host of the session in the session. 
    /// </summary>
    public class LANGuestLobby : SessionLobby
    {
        #region Class Construction

        /// <summary>
        /// Every handler subscribed here must also be removed in stopListeningToConnectionEvents.
        /// Removing with a freshly built delegate works because delegates compare equal by target
        /// and method. If the two lists drift apart, a closed lobby keeps reacting to connection
        /// traffic.
        /// </summary>
        public LANGuestLobby(GameSession session, LANGuestConnection connection) : base(session)
        {
            m_connection = connection;
            m_logger = new Log("LAN_guest_lobby");
            
            m_connection.PlayerJoined += new IncomingMessageHandler(handleJoiningPlayerNotification);
            m_connection.PlayerLeft += new IncomingMessageHandler(handlePlayerLeavingNotification);
            m_connection.NetworkReadyForGameplay += new NetworkEventHandler(reportReadyToHost);
            m_connection.GameStarted += new NetworkEventHandler(handleStartSignal);
            m_connection.SolarSystemSettingsReceived += new IncomingMessageHandler(handleSolarSystemSettings);
            m_connection.PermittedToStart += new NetworkEventHandler(handlePermissionToStart);
            m_connection.SessionClosed += new NetworkEventHandler(handleSessionClosing);
            m_connection.LocalPlayerAssignedId += new IncomingMessageHandler(receiveLocalPlayerId);
            m_connection.SessionDataUpdateReceived += new IncomingMessageHandler(updateSessionData);
            m_connection.PromotedToHost += new IncomingMessageHandler(handlePromotionToHost);
        }

        #endregion

        #region Public Interface

        #region Events

        /// <summary>
        /// These are backing fields for the explicit add/remove accessors below. Handlers are
        /// invoked through these fields, and null means nobody subscribed.
        /// </summary>
        private event MultiplayerLobbyEventHandler OnStartSignal;
        private event SolarSystemGenerationEventHandler OnSolarSystemSettingsReceived;
        private event NetworkEventHandler OnAllPlayersReady;

        public event MultiplayerLobbyEventHandler StartSignalReceived
        {
            add
            {
                OnStartSignal = (MultiplayerLobbyEventHandler)Delegate.Combine(OnStartSignal, value);
            }
            remove
            {
                OnStartSignal = (MultiplayerLobbyEventHandler)Delegate.Remove(OnStartSignal, value);
            }
        }
        public event SolarSystemGenerationEventHandler SolarSystemSettingsReceived
        {
            add
            {
                OnSolarSystemSettingsReceived = (SolarSystemGenerationEventHandler)Delegate.Combine(OnSolarSystemSettingsReceived, value);
            }
            remove
            {
                OnSolarSystemSettingsReceived = (SolarSystemGenerationEventHandler)Delegate.Remove(OnSolarSystemSettingsReceived, value);
            }
        }
        public event NetworkEventHandler AllPlayersReady
        {
            add
            {
                OnAllPlayersReady = (NetworkEventHandler)Delegate.Combine(OnAllPlayersReady, value);
            }
            remove
            {
                OnAllPlayersReady = (NetworkEventHandler)Delegate.Remove(OnAllPlayersReady, value);
            }
        }

        #endregion

        /// <summary>
        /// Connect a guest player to a LAN host server.
        /// </summary>
        public void JoinSession()
        {
            // The whole local player object is sent. The host sends it on to other guests together
            // with the ID it derives from this connection.
            string localPlayerAsString = JsonSerializer.SerializeToString<MultiplayerPlayer>(LocalPlayer);
            OutgoingNetworkMessage joinRequest = new OutgoingNetworkMessage(MessageType.JOIN_SESSION, localPlayerAsString);
            m_connection.SendMessage(joinRequest);
        }

        /// <summary>
        /// Start the game session.
        /// </summary>
        /// <param name="buildings">A collection of observers to game objects that serve game buildings.</param>
        /// <returns>A game session server for guest game players.</returns>
        public GameplayServer StartGame(BuildingCollection buildings)
        {
            // Use the collection of guest players to set up a server to handle actions and event notifications during the session on the session host's computer.
            List<MultiplayerPlayer> clientPlayers = Session.Players;
            // The session host is identified by PlayerId, not by reference, so the list holds
            // every session player whose ID differs from the host's.
            List<MultiplayerPlayer> guestPlayers = new List<MultiplayerPlayer>();
            foreach (MultiplayerPlayer player in clientPlayers)
            {
                if (player.PlayerId != Session.SessionHost.PlayerId)
                {
                    guestPlayers.Add(player);
                }
            }
            NetworkGameplayConnection connectionForGameplay = m_connection.ConnectionForGameplay;
            ActionPhaseServerHost actionPhaseServer = new ActionPhaseServerHost(connectionForGameplay, buildings);
            // The host-side server object is built from the same gameplay connection and then
            // handed to the guest server below.
            GameplayServerHost host = new GameplayServerHost(LocalPlayer, connectionForGameplay, guestPlayers, actionPhaseServer, false);


            // Set up a guest game server, starting the session from its perspective.
            ActionPhaseServerGuest guestActionPhaseServer = new ActionPhaseServerGuest(connectionForGameplay, buildings);
            GameplayServerGuest server = new GameplayServerGuest(LocalPlayer, connectionForGameplay, guestActionPhaseServer, host);


            // Lobby handlers are detached before the starting event is raised. Once the connection
            // carries gameplay traffic, lobby messages such as joins or promotions no longer reach
            // this lobby.
            stopListeningToConnectionEvents();


            raiseSessionStartingEvent();

            return server;
        }

        #endregion

        #region Inherited Members

        public override void LeaveSession()
        {
            // The ID is serialized before the player is removed locally, so the notification still
            // carries this player's ID.
            string localPlayerAsString = JsonSerializer.SerializeToString<Identifier>(LocalPlayer.PlayerId);
            OutgoingNetworkMessage leavingNotification = new OutgoingNetworkMessage(MessageType.LEAVE_SESSION, localPlayerAsString);
            Session.RemovePlayer(LocalPlayer.PlayerId);
            m_connection.SendMessage(leavingNotification);
        }
        public override void SendChatMessage(string message)
        {
        }
        public override void CloseLobby()
        {
            stopListeningToConnectionEvents();
            m_connection.Shutdown("Guest session lobby closing up.");
        }
        protected override void SendMessageToLobbyServer(OutgoingNetworkMessage message)
        {
            m_connection.SendMessage(message);
        }
        /// <summary>
        /// Call this once per frame. It pumps the connection and, after a host change, keeps
        /// retrying the new host.
        /// </summary>
        public override bool MaintainConnection(float deltaTime)
        {
            m_connection.MaintainConnection();

            // The return value reflects the status right after pumping, before any reconnect
            // attempt made further down in this call.
            bool returnValue = m_connection.Status == ConnectionStatus.CONNECTED;


            if (m_connectingToNewHost)
            {
                // Retries happen only while fully disconnected. Any other status, including one
                // still in progress, ends the retry mode below.
                if (m_connection.Status == ConnectionStatus.DISCONNECTED)
                {
                    // The timer accumulates frame time. At 0.016 s per frame, about 63 frames pass
                    // between attempts.
                    m_secondsSinceLastConnectionAttempt += deltaTime;
                    if (m_secondsSinceLastConnectionAttempt >= SECONDS_BETWEEN_CONNECTION_ATTEMPTS)
                    {
                        m_secondsSinceLastConnectionAttempt = 0f;
                        m_connection.Connect(m_newHostEndPoint);
                    }
                }
                else
                {
                    // Any non-disconnected status ends reconnect mode, and later drops are not
                    // retried.
                    m_connectingToNewHost = false;
                    m_secondsSinceLastConnectionAttempt = 0f;
                }
            }

            return returnValue;
        }

        #endregion

        #region Networking


        /// <summary>
        /// Receive the special ID the host gave the player.
        /// The network connection must do this before anything else because the ID is not yet known by either the host or this player.
        /// </summary>
        private void receiveLocalPlayerId(IncomingNetworkMessage playerIdData)
        {
            try
            {
                // The ID is stored before it is validated, so an uninitialized ID still replaces
                // the previous value and only a warning is logged.
                LocalPlayer.PlayerId = JsonSerializer.DeserializeFromString<Identifier>(playerIdData.Contents);
                if (LocalPlayer.PlayerId != NetworkingConstants.UNINITIALIZED_PLAYER_ID)
                {

                }
                else
                {
                    m_logger.BufferWarning("Bad player ID data received over the network.");
                }
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                m_logger.BufferWarning("Badly formatted player ID received over the network.", e);
            }
        }
        /// <summary>
        /// Receive the parameters the host gave for solar system generation. If all players in the session have them, they can generate the same solar system and start the game.
        /// </summary>
        private void handleSolarSystemSettings(IncomingNetworkMessage settings)
        {
            try
            {
                // The parameters the host gave for solar system generation.
                m_logger.LogInfo("Received rules for solar system generation from the host of the session.");


                LobbySceneTransition transition = readGameStartValues(settings.Contents);


                // The event is raised only after every section has been deserialized, so
                // subscribers never get a partly filled transition.
                if (OnSolarSystemSettingsReceived != null)
                {
                    OnSolarSystemSettingsReceived(transition);
                }
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                m_logger.BufferWarning("Badly formatted solar system generation rules received over the network.", e);
            }
        }
        /// <summary>
        /// Reads the game start values the host sends with the solar system settings (the online guest reads them too).
        /// </summary>
        internal static LobbySceneTransition readGameStartValues(string contents)
        {
            // The settings arrive as a flat string-to-string map, and each value is itself a
            // JSON document that is deserialized separately below.
            Dictionary<string, string> gameDataDictionary = JsonSerializer.DeserializeFromString<Dictionary<string, string>>(contents);
            DataTable gameData = new DataTable(gameDataDictionary, "network-sceneTransistionStorage_startValues");
            LobbySceneTransition transition = new LobbySceneTransition();
            // The key names must match the keys the host writes. Only SerializationException
            // is caught here, so other failures propagate to the caller.
            transition.solarSystemSettings = JsonSerializer.DeserializeFromString<SolarsystemGenerationRules>(gameData.GetStringValue("solarsystem_settings"));
            transition.playerStartValues = JsonSerializer.DeserializeFromString<PlayerStartValueNode>(gameData.GetStringValue("player_start_values"));
            transition.buildingValues = JsonSerializer.DeserializeFromString<List<BuildingValueNode>>(gameData.GetStringValue("buildings_start_values"));
            transition.techTreeNodes = JsonSerializer.DeserializeFromString<List<TechNode>>(gameData.GetStringValue("techtree_start_values"));
            transition.cityValues = JsonSerializer.DeserializeFromString<List<CityValueNode>>(gameData.GetStringValue("city_start_values"));
            transition.townValues = JsonSerializer.DeserializeFromString<List<TownValueNode>>(gameData.GetStringValue("town_start_values"));
            transition.projectileValues = JsonSerializer.DeserializeFromString<List<ProjectileValueNode>>(gameData.GetStringValue("projectile_start_values"));
            transition.projectValues = JsonSerializer.DeserializeFromString<List<ProjectNode>>(gameData.GetStringValue("project_start_values"));
            transition.upgradeNodes = JsonSerializer.DeserializeFromString<List<UpgradeNode>>(gameData.GetStringValue("building_upgrade_values"));
            return transition;
        }
        /// <summary>
        /// Kill the session on guest player's game client.
        /// </summary>
        private void handleSessionClosing()
        {
            raiseSessionClosingEvent();
        }
        /// <summary>
        /// Indicate that this player can start the game session.
        /// </summary>
        private void handlePermissionToStart()
        {
            m_logger.LogInfo("Received permission to start the game and move on to the gameplay scene fro the host of the session.");

            if (OnAllPlayersReady != null)
            {
                OnAllPlayersReady();
            }
        }
        /// <summary>
        /// Tell the host of this session that this player had generated the solar system.
        /// </summary>
        private void reportReadyToHost()
        {
            string localPlayerIdAsString = JsonSerializer.SerializeToString<Identifier>(LocalPlayer.PlayerId);
            OutgoingNetworkMessage readiness = new OutgoingNetworkMessage(MessageType.PLAYER_READY, localPlayerIdAsString);
            m_connection.SendMessage(readiness);
        }
        /// <summary>
        /// Notify the event subscribers that the host has started the session.
        /// </summary>
        private void handleStartSignal()
        {
            if (this.OnStartSignal != null)
            {
                this.OnStartSignal(this);
            }
        }
        /// <summary>
        /// Promote this guest player as a host of the session. This involves starting up a proper host's lobby or starting a connection to another host.
        /// </summary>
        private void handlePromotionToHost(IncomingNetworkMessage promotion)
        {
            try
            {
                SessionHostChangeNotification notification = JsonSerializer.DeserializeFromString<SessionHostChangeNotification>(promotion.Contents);
                IPAddress newHostIpAddress = new IPAddress(notification.NewHostIPAddress);


                // A promotion notice goes to every guest. Only the guest whose ID matches becomes
                // host, and the others reconnect.
                if (notification.NewHostId == LocalPlayer.PlayerId)
                {
                    // The old host of the session is no longer the host, so close the session before changing host.
                    handleSessionClosing();


                    // This player had been promoted to the host of the session, so set up things for them to be a host.
                    GameObject transitionStorageObject = GameObject.FindWithTag("LobbyTransitionStorage");
                    SceneTransitionStorage lobbyTransitionStorage = transitionStorageObject.GetComponent<SceneTransitionStorage>();


                    // Promote this player as host. LocalPlayer is always the host of newly created lobby objects.
                    Session.PromoteNewHost(LocalPlayer.PlayerId);
                    // The same connection object is handed to the new host lobby, which receives
                    // this session and the local player.
                    lobbyTransitionStorage.SessionLobby = lobbyTransitionStorage.MainLobby.HostSession(Session, LocalPlayer, m_connection);


                    // Loading the host lobby scene replaces the current scene.
                    UnityEngine.Application.LoadLevel("LANHostLobby");
                }
                else if (notification.NewHostId != NetworkingConstants.UNINITIALIZED_PLAYER_ID && !newHostIpAddress.Equals(IPAddress.None))
                {
                    // Promote the new host.
                    Session.PromoteNewHost(notification.NewHostId);


                    // Change which server this guest player connects to.
                    m_newHostEndPoint = new IPEndPoint(newHostIpAddress, 14242);
                    m_connectingToNewHost = true;
                    // Resetting the timer means the first attempt comes one full second after the
                    // connection is seen as disconnected in MaintainConnection.
                    m_secondsSinceLastConnectionAttempt = 0f;
                }
                else
                {
                    m_logger.BufferWarning("A message about new host being promoted contained uninitialized data. Either new host player ID or IP address, or maybe both, had unexpected values.");
                }

            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                m_logger.BufferWarning("Received a badly formatted message about a new host being promoted over the network.", e);
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// This mirrors the constructor's subscriptions one for one. It is called on game start and
        /// on lobby close.
        /// </summary>
        private void stopListeningToConnectionEvents()
        {
            m_connection.PlayerJoined -= new IncomingMessageHandler(handleJoiningPlayerNotification);
            m_connection.PlayerLeft -= new IncomingMessageHandler(handlePlayerLeavingNotification);
            m_connection.NetworkReadyForGameplay -= new NetworkEventHandler(reportReadyToHost);
            m_connection.GameStarted -= new NetworkEventHandler(handleStartSignal);
            m_connection.SolarSystemSettingsReceived -= new IncomingMessageHandler(handleSolarSystemSettings);
            m_connection.PermittedToStart -= new NetworkEventHandler(handlePermissionToStart);
            m_connection.SessionClosed -= new NetworkEventHandler(handleSessionClosing);
            m_connection.LocalPlayerAssignedId -= new IncomingMessageHandler(receiveLocalPlayerId);
            m_connection.SessionDataUpdateReceived -= new IncomingMessageHandler(updateSessionData);
            m_connection.PromotedToHost -= new IncomingMessageHandler(handlePromotionToHost);
        }

        #endregion

        #region Instance Fields

        /// <summary>
        /// Handles sending and receiving OutgoingNetworkMessage objects to network session server.
        /// </summary>
        LANGuestConnection m_connection;
        /// <summary>
        /// Used for logging.
        /// </summary>
        Log m_logger;

        /// <summary>
        /// A flag indicating whether a guest player has been promoted to the status of the host, and is trying to establish a connection to the end point associated with the new host.
        /// </summary>
        bool m_connectingToNewHost;
        /// <summary>
        /// The end point on the network that has the server the session host is operating.
        /// </summary>
        IPEndPoint m_newHostEndPoint;
        /// <summary>
        /// How much time has passed since last time this guest tried to connect to potential new host's server.
        /// </summary>
        private float m_secondsSinceLastConnectionAttempt;

        /// <summary>
        /// Retry interval in seconds for connecting to a newly promoted host.
        /// </summary>
        private const float SECONDS_BETWEEN_CONNECTION_ATTEMPTS = 1f;

        #endregion
    }
}
