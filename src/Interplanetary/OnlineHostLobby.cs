/*
 * Runs the host side of an online session lobby. The constructor subscribes to the lobby
 * connection's join, leave, chat, session-ID and guest-ready events, and those subscriptions are
 * dropped when the gameplay server is created or the lobby closes. SendStartSignal resets the
 * ready list and asks the server to start. Guests then report ready, and once distinct reports
 * cover every player but the host, NATIntroductionCompleted fires. The host can then send the
 * start values straight to the guests and build its GameplayServerHost on the connection's
 * gameplay link.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Interplanetary.Internal;
using ServiceStack.Text;

namespace Interplanetary
{
    /// <summary>
    /// Session lobby of a player hosting a game through the lobby server. Guests join through the
    /// server; on the start signal the server introduces them to this host and to each other, and
    /// once every guest has reported ready the game can start.
    /// </summary>
    public class OnlineHostLobby : SessionLobby
    {
        private OnlineHostConnection m_connection;
        /// <summary>
        /// IDs of guests that reported ready since the last start signal, with no duplicates, so
        /// its Count equals the number of distinct ready guests.
        /// </summary>
        private List<Identifier> m_readyGuests;
        private Log m_logger;

        public OnlineHostLobby(GameSession session, OnlineHostConnection connection, MultiplayerPlayer localPlayer) : base(session, localPlayer)
        {
            m_connection = connection;
            m_readyGuests = new List<Identifier>();
            m_logger = new Log("online_host_lobby");

            // Each subscription here is undone in stopListeningToConnectionEvents; removing a
            // freshly built delegate works because delegates compare equal by target and method.
            m_connection.PlayerJoined += new IncomingMessageHandler(handleJoiningPlayerNotification);
            m_connection.PlayerLeft += new IncomingMessageHandler(handlePlayerLeavingNotification);
            m_connection.ChatMessageReceived += new IncomingMessageHandler(handleChatMessageReceived);
            m_connection.SessionIdAssigned += new IncomingMessageHandler(receiveSessionId);
            m_connection.GuestReportedReady += new IncomingMessageHandler(registerGuestAsReady);
        }

        /// <summary>
        /// The event stays private, so only this class raises it; the public wrapper below only
        /// forwards subscriptions.
        /// </summary>
        private event MultiplayerLobbyEventHandler OnNATIntroductionCompleted;

        /// <summary>
        /// Every guest is connected to this host and to the other guests.
        /// </summary>
        public event MultiplayerLobbyEventHandler NATIntroductionCompleted
        {
            add { OnNATIntroductionCompleted += value; }
            remove { OnNATIntroductionCompleted -= value; }
        }

        /// <summary>
        /// Asks the lobby server to start the session: it stops listing it and introduces all its
        /// players to each other.
        /// </summary>
        public void SendStartSignal()
        {
            Session.StartSession();
            // Reports from an earlier start attempt must not count toward this one, or the
            // completion check could fire before the guests are introduced again.
            m_readyGuests.Clear();

            // The message body is the session ID as JSON, the value that receiveSessionId stored
            // earlier.
            string sessionIdAsString = JsonSerializer.SerializeToString<Identifier>(Session.SessionId);
            m_connection.SendMessage(new OutgoingNetworkMessage(MessageType.START_GAME, sessionIdAsString));
        }

        public GameplayServer CreateGameplayServer(IDStore idStore, ServerBuildingCollection buildings)
        {
            NetworkGameplayConnection gameplayConnection = m_connection.ConnectionForGameplay;

            MultiplayerPlayer hostPlayer = Session.SessionHost;
            // Guests are found by excluding the session host's ID, so if the host is in Players,
            // exactly one entry is left out.
            List<MultiplayerPlayer> guestPlayers = Session.Players.FindAll(_player => _player.PlayerId != hostPlayer.PlayerId);

            ActionPhaseServerHost actionPhaseServer = new ActionPhaseServerHost(gameplayConnection, buildings);
            // This passes true, whereas OnlineGuestLobby.StartGame passes false when it builds its
            // stand-by host from the same class.
            GameplayServerHost gameplayServer = new GameplayServerHost(hostPlayer, gameplayConnection, guestPlayers, actionPhaseServer, true);

            // Unsubscribing comes before the starting event, so lobby messages that arrive later
            // no longer change the session.
            stopListeningToConnectionEvents();
            raiseSessionStartingEvent();

            return gameplayServer;
        }

        /// <summary>
        /// Sends the rules and start values to the guests directly, keyed as the guest lobbies read
        /// them.
        /// </summary>
        public void SendGameStartValuesToGuests(SceneTransitionStorage settings)
        {
            // Each value is itself a JSON string, so the guests receive a JSON object of nine
            // string entries keyed as LANGuestLobby.readGameStartValues reads them. Keys compare
            // case-insensitively, and Add would throw on a repeated key.
            Dictionary<string, string> allGameStartValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            allGameStartValues.Add("solarsystem_settings", JsonSerializer.SerializeToString<SolarsystemGenerationRules>(settings.solarSystemSettings));
            allGameStartValues.Add("player_start_values", JsonSerializer.SerializeToString<PlayerStartValueNode>(settings.playerStartValues));
            allGameStartValues.Add("buildings_start_values", JsonSerializer.SerializeToString<List<BuildingValueNode>>(settings.buildingValues));
            allGameStartValues.Add("techtree_start_values", JsonSerializer.SerializeToString<List<TechNode>>(settings.techTreeNodes));
            allGameStartValues.Add("city_start_values", JsonSerializer.SerializeToString<List<CityValueNode>>(settings.cityValues));
            allGameStartValues.Add("town_start_values", JsonSerializer.SerializeToString<List<TownValueNode>>(settings.townValues));
            allGameStartValues.Add("projectile_start_values", JsonSerializer.SerializeToString<List<ProjectileValueNode>>(settings.projectileValues));
            allGameStartValues.Add("project_start_values", JsonSerializer.SerializeToString<List<ProjectNode>>(settings.projectValues));
            allGameStartValues.Add("building_upgrade_values", JsonSerializer.SerializeToString<List<UpgradeNode>>(settings.upgradeNodes));

            string message = JsonSerializer.SerializeToString<Dictionary<string, string>>(allGameStartValues);
            // This goes to the guests over the host's own links, not through the lobby server.
            m_connection.SendMessageToGuests(new OutgoingNetworkMessage(MessageType.SOLAR_SYSTEM_SETTINGS, message));
        }

        public override void SendChatMessage(string message)
        {
            SessionChatMessage chatMessage = new SessionChatMessage(LocalPlayer.PlayerId, LocalPlayer.PlayerName, message);
            string chatMessageAsString = JsonSerializer.SerializeToString<SessionChatMessage>(chatMessage);
            SendMessageToLobbyServer(new OutgoingNetworkMessage(MessageType.CHAT_MESSAGE, chatMessageAsString));
        }

        /// <summary>
        /// Tells the lobby server this host leaves; the server closes the session or promotes a
        /// guest.
        /// </summary>
        public override void LeaveSession()
        {
            SessionLeaveNotification leaveNotification = new SessionLeaveNotification(LocalPlayer.PlayerId, Session.SessionId);
            string leaveNotificationAsString = JsonSerializer.SerializeToString<SessionLeaveNotification>(leaveNotification);
            // The notification is built and sent before the local player is removed, while
            // LocalPlayer and SessionId still describe this session.
            SendMessageToLobbyServer(new OutgoingNetworkMessage(MessageType.LEAVE_SESSION, leaveNotificationAsString));

            Session.RemovePlayer(LocalPlayer.PlayerId);
            raiseSessionClosingEvent();
        }

        /// <summary>
        /// Stops listening; the peer belongs to the main lobby, which shuts it down.
        /// </summary>
        public override void CloseLobby()
        {
            stopListeningToConnectionEvents();
        }

        public override bool MaintainConnection(float deltaTime)
        {
            m_connection.MaintainConnection();
            // Unlike the guest lobby, this ignores the connection status and always returns true,
            // so callers never see the host's lobby link as lost through this method.
            return true;
        }

        protected override void SendMessageToLobbyServer(OutgoingNetworkMessage message)
        {
            m_connection.SendMessage(message);
        }

        private void receiveSessionId(IncomingNetworkMessage sessionIdMessage)
        {
            try
            {
                // If deserialization fails, the previous SessionId stays in place and only a
                // warning is buffered.
                Session.SessionId = JsonSerializer.DeserializeFromString<Identifier>(sessionIdMessage.Contents);
            }
            catch (SerializationException e)
            {
                m_logger.BufferWarning("Badly formatted session ID received from the lobby server.", e);
            }
        }

        /// <summary>
        /// Counts each guest once; when all are ready the introductions are complete.
        /// </summary>
        private void registerGuestAsReady(IncomingNetworkMessage registration)
        {
            try
            {
                Identifier guestId = JsonSerializer.DeserializeFromString<Identifier>(registration.Contents);
                // A guest that reports more than once is stored only once, so repeated messages
                // cannot inflate the count.
                if (!m_readyGuests.Contains(guestId))
                {
                    m_readyGuests.Add(guestId);
                }

                // Ready guests are compared with all players minus the host. For example, with 4
                // players the third distinct guest ID triggers the event. Because the test is >=,
                // every later report, including a repeat, raises the event again. With the host
                // alone, the first report fires it at once.
                if (m_readyGuests.Count >= Session.Players.Count - 1 && OnNATIntroductionCompleted != null)
                {
                    OnNATIntroductionCompleted(this);
                }
            }
            catch (SerializationException e)
            {
                m_logger.BufferWarning("Badly formatted guest ready registration received over the network.", e);
            }
        }

        /// <summary>
        /// These removals mirror the constructor's subscriptions one for one; a handler left
        /// subscribed here would keep changing this session after the lobby is gone.
        /// </summary>
        private void stopListeningToConnectionEvents()
        {
            m_connection.PlayerJoined -= new IncomingMessageHandler(handleJoiningPlayerNotification);
            m_connection.PlayerLeft -= new IncomingMessageHandler(handlePlayerLeavingNotification);
            m_connection.ChatMessageReceived -= new IncomingMessageHandler(handleChatMessageReceived);
            m_connection.SessionIdAssigned -= new IncomingMessageHandler(receiveSessionId);
            m_connection.GuestReportedReady -= new IncomingMessageHandler(registerGuestAsReady);
        }
    }
}
