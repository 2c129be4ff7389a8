/*
 * Main lobby used for online play, built on one OnlineLobbyConnection to a central lobby server.
 * The constructor subscribes to incoming session lists and starts UPnP device discovery, and
 * Shutdown undoes both. Connect starts the peer and contacts the server. MaintainConnection must
 * be pumped so that replies, such as the list requested by RequestAvailableSessions, arrive in
 * receiveAvailableSessionList, which rebuilds m_availableSessions. HostSession and JoinSession
 * send JSON requests to the server. They then wrap the same lobby connection in a host or guest
 * connection and a session lobby whose closing removes the session again.
 */
namespace Interplanetary
{
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using Interplanetary.Internal;
    using ServiceStack.Text;
    using UnityEngine;

    public class OnlineMainLobby : MainLobby
    {
        /// <summary>
        /// Default lobby server host; Connect appends the port.
        /// </summary>
        private const string LOBBY_SERVER_IP = "203.0.113.10";
        private OnlineLobbyConnection m_connection;
        private Log m_logger;

        public OnlineMainLobby(string gameVersion)
            : base(gameVersion)
        {
            m_connection = new OnlineLobbyConnection();
            m_logger = new Log("online_main_lobby");

            // Unsubscribed in Shutdown, so this lobby stops receiving lists after it shuts down.
            m_connection.SessionListReceived += this.receiveAvailableSessionList;

            // Discovery runs in the background; ForwardPort is called later, when the lobby
            // connection learns its ports.
            UPnPForwarder.FindDevices();
        }

        /// <summary>
        /// The contents are a JSON string dictionary whose "session_list" entry is itself JSON for
        /// a SessionCollection, and whose "player_count" entry is a JSON integer.
        /// </summary>
        private void receiveAvailableSessionList(IncomingNetworkMessage sessionListMessage)
        {
            try
            {
                Dictionary<string, string> message = JsonSerializer.DeserializeFromString<Dictionary<string, string>>(sessionListMessage.Contents);
                DataTable dataTable = new DataTable(message, "network-session_list_request");
                string versionedSessionListMessage = dataTable.GetStringValue("session_list");
                string playersInLobbyMessage = dataTable.GetStringValue("player_count");

                SessionCollection collection = JsonSerializer.DeserializeFromString<SessionCollection>(versionedSessionListMessage);
                List<GameSession> sessions = collection.Sessions;

                // The displayed list and the stored sessions are both emptied and then rebuilt
                // wholesale, so sessions missing from the new list disappear.
                clearSessionList();

                int playerAmount = JsonSerializer.DeserializeFromString<int>(playersInLobbyMessage);
                m_availableSessions.RemoveAllSessions();

                foreach (GameSession session in sessions)
                {
                    m_availableSessions.AddExistingSession(session);
                }

                refreshSessionList();

                this.RefrestPlayersInLobby(playerAmount);
            }
            catch (SerializationException ex)
            {
                m_logger.BufferWarning("Badly formatted collection of available sessions received.", ex);
            }
        }

        public override void Connect()
        {
            m_connection.Start();
            // Runs and tests point the lobby at another server: INTERPLANETARY_LOBBY_SERVER=host:port.
            string[] lobbyServer = (System.Environment.GetEnvironmentVariable("INTERPLANETARY_LOBBY_SERVER") ?? LOBBY_SERVER_IP + ":10100").Split(':');
            // The value is split on ':', so "host:10100" gives the host and port 10100; int.Parse
            // throws if the port part is not a number.
            m_connection.InitiateConnection(lobbyServer[0], int.Parse(lobbyServer[1]));
        }

        public override void Shutdown()
        {
            m_connection.SessionListReceived -= this.receiveAvailableSessionList;
            m_connection.Shutdown("Main lobby shutting down.");
            UPnPForwarder.CloseAllPorts();
        }

        public override SessionLobby HostSession(string hostName, string sessionName, string sessionPassword)
        {
            if (string.IsNullOrEmpty(hostName))
            {
                hostName = "AN EVIL FORCE";
                m_logger.LogDebug("Hosted session with empty player name, default player name used. Default player name is AN EVIL FORCE.");
            }

            if (string.IsNullOrEmpty(sessionName))
            {
                sessionName = "DEFAULTTI";
                m_logger.LogDebug("Hosted session with empty session name. Default session name used. Default session name is DEFAULTTI.");
            }

            // The host player's identifier is the peer's unique ID, which is 0 if Connect has not
            // started the peer.
            MultiplayerPlayer hostPlayer = new MultiplayerPlayer(new Identifier(this.m_connection.ID), hostName, this.m_gameVersion);
            GameSession hostedSession = m_availableSessions.CreateNewSession(hostPlayer, sessionName, sessionPassword);

            // The session data is sent to the lobby server as JSON under HOST_SESSION.
            string hostedSessionAsXML = JsonSerializer.SerializeToString<SessionData>(hostedSession.SessionData);
            OutgoingNetworkMessage createSessionMessage = new OutgoingNetworkMessage(MessageType.HOST_SESSION, hostedSessionAsXML);
            // When the server is not connected the request is dropped, yet the host lobby is still
            // created below.
            this.m_connection.SendMessage(createSessionMessage);

            // The host connection shares this lobby's connection instead of opening a new peer.
            OnlineHostConnection hostConnection = new OnlineHostConnection(m_connection);

            SessionLobby onlineHostLobby = new OnlineHostLobby(hostedSession, hostConnection, hostPlayer);
            onlineHostLobby.SessionClosed += this.closeLobby;

            return onlineHostLobby;
        }

        /// <summary>
        /// Used when a guest lobby becomes the host; the guest connection is converted, not
        /// replaced.
        /// </summary>
        public override SessionLobby HostSession(GameSession guestSession, MultiplayerPlayer hostPlayer, GuestLobbyConnection guestConnection)
        {
            if (!(guestConnection is OnlineGuestConnection))
            {
                m_logger.BufferDebug("When trying to create an online host lobby with a guest lobby connection, given connection wasn't OnlineGuestConnection. InvalidCastException to be expected. " +
                                     "Informed guess is that OnlineMainLobby.HostSession(...) was called from a wrong place (should be from an online guest lobby).");
            }

            // Any connection other than OnlineGuestConnection throws InvalidCastException here;
            // the debug line above only records it first.
            HostConnection hostConnection = ((OnlineGuestConnection)guestConnection).ConnectionConvertedToHost;
            SessionLobby newHostLobby = new OnlineHostLobby(guestSession, (OnlineHostConnection)hostConnection, hostPlayer);
            newHostLobby.SessionClosed += this.closeLobby;

            return newHostLobby;
        }

        public override SessionLobby JoinSession(Identifier sessionId, string playerName)
        {
            if (string.IsNullOrEmpty(playerName))
            {
                playerName = "AN EVIL FORCE";
                m_logger.LogDebug("Joined a session with empty player name. Default player name used. Default player name is AN EVIL FORCE.");
            }

            // The join request is sent only when the found session's ID matches the requested one;
            // the guest lobby is returned either way.
            GameSession joinedSession = m_availableSessions.FindSession(sessionId);
            MultiplayerPlayer guestPlayer = new MultiplayerPlayer(new Identifier(this.m_connection.ID), playerName, this.m_gameVersion);

            if (joinedSession.SessionId == sessionId)
            {
                SessionJoinRequest joinRequest = new SessionJoinRequest(sessionId, guestPlayer);
                string joinMessageAsXML = JsonSerializer.SerializeToString<SessionJoinRequest>(joinRequest);

                OutgoingNetworkMessage joinSessionMessage = new OutgoingNetworkMessage(MessageType.JOIN_SESSION, joinMessageAsXML);
                this.m_connection.SendMessage(joinSessionMessage);
            }
            else // something went wrong: session ID's don't match
            {
                m_logger.LogDebug("Tried to join an invalid session. Session ID not found among the session collection.");
            }

            OnlineGuestConnection guestConnection = new OnlineGuestConnection(this.m_connection);
            SessionLobby onlineGuestLobby = new OnlineGuestLobby(joinedSession, guestConnection, guestPlayer);
            onlineGuestLobby.SessionClosed += this.closeLobby;

            return onlineGuestLobby;
        }

        /// <summary>
        /// Empty contents; the server answers with a SESSIONS_LIST message, which
        /// MaintainConnection routes to receiveAvailableSessionList.
        /// </summary>
        public override void RequestAvailableSessions()
        {
            OutgoingNetworkMessage listRequest = new OutgoingNetworkMessage(MessageType.SESSIONS_LIST_REQUEST, string.Empty);
            this.m_connection.SendMessage(listRequest);
        }

        public override bool MaintainConnection(float deltaTime)
        {
            // All incoming lobby traffic, including session lists, is handled during this call.
            this.m_connection.MaintainConnection();

            // True only while the connection status is CONNECTED.
            bool connectionStatus = (m_connection.Status == ConnectionStatus.CONNECTED);

            return connectionStatus;
        }

        private void RefrestPlayersInLobby(int playerAmount)
        {
            // Skipped when no object tagged playerCounter is in the scene.
            if (GameObject.FindGameObjectWithTag("playerCounter") != null)
            {
                GameObject.FindGameObjectWithTag("playerCounter").GetComponent<UILabel>().text = "Players currently in lobby: " + playerAmount;
                GameObject.FindGameObjectWithTag("playerCounter").GetComponent<OnlineRefreshOnConnect>().RefreshTheButton();
            }
        }

        /// <summary>
        /// Unsubscribes first, then drops the session from the local collection, then hands the
        /// lobby to the base class's close logic.
        /// </summary>
        private void closeLobby(SessionLobby lobby)
        {
            lobby.SessionClosed -= this.closeLobby;
            m_availableSessions.RemoveSession(lobby.Session.SessionId);
            base.closeLobby(lobby);
        }
    }
}
