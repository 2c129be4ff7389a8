using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Interplanetary.Internal;
using ServiceStack.Text;
using Lidgren.Network;

namespace Interplanetary
{
    /// <summary>
    /// Implementation of a main lobby for hosting games over a local area network.
    /// </summary>
    public class LANMainLobby : MainLobby
    {
        private LANLobbyConnection m_connection;

        /// <summary>
        /// One guest lobby per discovered host, created in addAvailableSession.
        /// </summary>
        private List<LANGuestLobby> m_availableSessionLobbies;

        // This is somewhat kludgy.
        /// <summary>
        /// Lobbies marked for closing will be removed from the collection of available lobbies during the maintenance cycle.
        /// </summary>
        private List<LANGuestLobby> m_lobbiesMarkedForClosing;

        /// <summary>
        /// Used for logging errors, debugging and such.
        /// </summary>
        private Log m_logger;


        public LANMainLobby(string gameVersion) : base(gameVersion)
        {
            m_connection = new LANLobbyConnection();
            m_availableSessionLobbies = new List<LANGuestLobby>();
            m_lobbiesMarkedForClosing = new List<LANGuestLobby>();
            m_logger = new Log("LAN_main_lobby");

            // Discovery responses are only dispatched from MaintainConnection, so subscribing
            // after Start loses none.
            m_connection.Start();
            m_connection.AvailablePeerFound += new IncomingMessageHandler(addAvailableSession);
        }

        public override void Connect()
        {
            RequestAvailableSessions();
        }

        public override void Shutdown()
        {
            // A new delegate of the same method removes the subscription, because delegates
            // compare equal by target and method.
            m_connection.AvailablePeerFound -= new IncomingMessageHandler(addAvailableSession);
            m_connection.Shutdown("Main lobby closing.");
        }

        /// <summary>
        /// Hosts a new session as a player whose computer is accessible from a local area network. A local port on which to listen for incoming connections
        /// is opened, and a lobby that can be used to communicate over the network is created.
        /// </summary>
        /// <param name="hostName"> The name of the session host as visible to it's peers. </param>
        /// <returns>
        /// The lobby containing the networking and session creation logic.
        /// </returns>
        public override SessionLobby HostSession(string hostName, string sessionName, string sessionPassword)
        {

            // Validate the input and replace it with defaults of invalid.
            if (String.IsNullOrEmpty(hostName))
            {
                // Default names are not unique, so two hosts may show the same name.
                hostName = "AN EVIL FORCE";
                m_logger.LogDebug("Hosted session with empty player name, default player name used.");
            }
            if (String.IsNullOrEmpty(sessionName))
            {
                sessionName = "DEFAULTTI";
                m_logger.LogDebug("Hosted session with empty session name. Default session name used.");
            }

            // Create a player ID for the host, add the host player to the session's player list and create a session ID.
            // Also create a session host object.
            MultiplayerPlayer hostPlayer = new MultiplayerPlayer(hostName);
            GameSession session = m_availableSessions.CreateNewSession(hostPlayer, sessionName, sessionPassword);

            // Set up a LAN connection for the host.
            LANHostConnection hostConnection = new LANHostConnection();
            hostConnection.Start();

            // Set before LANHostLobby is constructed, so its constructor keeps this ID instead of
            // assigning one.
            hostPlayer.PlayerId = new Identifier(hostConnection.ID);
            // The session ID equals the host's player ID. The main lobby later unregisters hosts
            // by SessionHost.PlayerId.
            session.SessionId = hostPlayer.PlayerId;

            // Open a port for connections with the lobby connection class
            SessionLobby hostSessionLobby = new LANHostLobby(session, hostConnection, hostPlayer);
            hostSessionLobby.SessionClosed += new MultiplayerLobbyEventHandler(handleSessionClosing);
            hostSessionLobby.SessionStarted += new MultiplayerLobbyEventHandler(handleGameStarting);
            openNewLobby(hostSessionLobby);

            // Return the session lobby, that is now open for guests to
            // discover over a local network.
            return hostSessionLobby;
        }

        private void handleSessionClosing(SessionLobby closingLobby)
        {
            // Unsubscribed first, so a later event from this lobby cannot run either handler
            // again.
            closingLobby.SessionClosed -= new MultiplayerLobbyEventHandler(handleSessionClosing);
            closingLobby.SessionStarted -= new MultiplayerLobbyEventHandler(handleGameStarting);

            m_availableSessions.RemoveSession(closingLobby.Session.SessionId);
            closingLobby.CloseLobby();
            closeLobby(closingLobby);
            if (closingLobby is LANGuestLobby)
            {
                var concreteLobby = (LANGuestLobby)closingLobby;
                // Removal is deferred because this can be raised from inside the loop over
                // m_availableSessionLobbies in MaintainConnection. Removing during that foreach
                // would throw InvalidOperationException.
                m_lobbiesMarkedForClosing.Add(concreteLobby);
                // Unregistering lets the host be discovered and listed again.
                m_connection.UnregisterHost(closingLobby.Session.SessionHost.PlayerId);
            }
        }

        // Closing from server basically host change. Means creating a new lobby from existing game session.
        public override SessionLobby HostSession(GameSession guestSession, MultiplayerPlayer hostPlayer, GuestLobbyConnection guestConnection)
        {
            // Setting up a listening to a port for new guests can only work when the client is in a local network. There is currently
            // no support for opening ports of the router.

            // Set up a LAN connection for the host.
            LANHostConnection hostConnection = new LANHostConnection();
            hostConnection.Start();

            // Open a port for connections with the lobby connection class
            SessionLobby hostSessionLobby = new LANHostLobby(guestSession, hostConnection, hostPlayer);
            hostSessionLobby.SessionClosed += new MultiplayerLobbyEventHandler(handleSessionClosing);
            hostSessionLobby.SessionStarted += new MultiplayerLobbyEventHandler(handleGameStarting);

            // Return the session lobby, that is now open for guests to discover over a local network.
            return hostSessionLobby;
        }

        /// <summary>
        /// Joins a session over a local area network as a player whose computer is accessible from a local area network. A connection is made to
        /// the lobby of the peer and the first information received is
        /// </summary>
        /// <param name="playerName"></param>
        /// <returns>
        /// The lobby class of the peer joined to the session, to which new player can connect to.
        /// </returns>
        public override SessionLobby JoinSession(Identifier sessionId, string playerName)
        {
            if (String.IsNullOrEmpty(playerName))
            {
                playerName = "AN EVIL FORCE";
                m_logger.LogDebug("Joined a session with empty player name. Default player name used.");
            }

            var session = m_availableSessions.FindSession(sessionId);
            if (session.SessionId != sessionId)
            {
                m_logger.LogDebug("Tried to join an invalid session. Session ID not found among the session collection. There is a bug in the code. Release the programmers!");
            }
            var localPlayer = new MultiplayerPlayer(playerName);

            // Add the new player to the session as early as possible, so when the player and session info is serialized to the host,
            // the guest will already be taken into consideration
            LANGuestLobby lobbyWithConnection = m_availableSessionLobbies.Find(_lobby => _lobby.Session.SessionId == sessionId);

            if (lobbyWithConnection == null)
            {
                m_logger.BufferError("Tried to join a session with an ID that wasn't found in the collection of created session lobbies.");
                return null;
            }
            // Set and added before JoinSession, so the guest is part of the data sent to the host.
            lobbyWithConnection.LocalPlayer = localPlayer;
            session.AddPlayer(localPlayer);

            lobbyWithConnection.JoinSession();


            return lobbyWithConnection;
        }

        private void handleGameStarting(SessionLobby startingLobby)
        {
            // Size down the collection of available sessions so the ones where a game has already started won't be presented to main lobby users.
            // Removing the session from the main lobby should move the session under the list of ongoing sessions, which also could be browsed but isn't
            // implemented yet.
            startingLobby.SessionClosed -= new MultiplayerLobbyEventHandler(handleSessionClosing);
            // Guest lobbies can raise this through both SessionStarted and StartSignalReceived.
            // All three are removed so it runs once per lobby.
            startingLobby.SessionStarted -= new MultiplayerLobbyEventHandler(handleGameStarting);
            m_availableSessions.RemoveSession(startingLobby.Session.SessionId);
            if (startingLobby is LANGuestLobby)
            {
                var lobby = (LANGuestLobby)startingLobby;
                lobby.StartSignalReceived -= new MultiplayerLobbyEventHandler(handleGameStarting);
                // Deferred for the same reason as in handleSessionClosing: this can be raised
                // during the maintenance loop.
                m_lobbiesMarkedForClosing.Add(lobby);
                m_connection.UnregisterHost(startingLobby.Session.SessionHost.PlayerId);
            }

            // Raised after cleanup, so listeners see the session already gone from the available
            // list.
            raiseGameStartedEvent(startingLobby);
        }

        /// <summary>
        /// Requests available sessions in LAN. Send a broadcast to the local network, asking all the available sessions to respond.
        /// </summary>
        /// <returns> Returns nothing. </returns>
        public override void RequestAvailableSessions()
        {
            LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.Initialize();

            // Start broadcasting
            m_connection.DiscoverAvailablePeers(14242);
        }

        /// <summary>
        /// Performs the maintenance task of the main server lobby component.
        /// </summary>
        /// <returns> Always returns true. </returns>
        public override bool MaintainConnection(float deltaTime)
        {
            // Check for incoming handled messages. Whether the messages are handled is up to the ordering of the subscribers to handled message delegates.
            m_connection.MaintainConnection();

            // Remove the lobbies.
            foreach (var lobby in m_lobbiesMarkedForClosing)
            {
                // List.Remove is a no-op for a lobby that is already gone.
                m_availableSessionLobbies.Remove(lobby);
            }


            // Notify all the un-orphaned guest lobbies about the network update cycle.
            foreach (var lobby in m_availableSessionLobbies)
            {
                // Lobbies marked during this loop stay in the list until the next cycle.
                lobby.MaintainConnection(deltaTime);
            }

            return true;
        }


        // Peer-to-peer
        //============================================================================================================

        /// <summary>
        /// Adds a new session to a local area network.
        /// </summary>
        /// <param name="hostingData"> Information received from a host player to the broadcasted discovery message. </param>
        private void addAvailableSession(IncomingNetworkMessage hostingData)
        {
            try
            {
                // The payload is a serialized GameSession. One with an uninitialized SessionId is
                // rejected below.
                GameSession session = JsonSerializer.DeserializeFromString<GameSession>(hostingData.Contents);
                if (session.SessionId != NetworkingConstants.UNINITIALIZED_SESSION_ID)
                {
                    // The endpoint is found because LANLobbyConnection stores it before raising
                    // AvailablePeerFound. For an unknown host this returns null.
                    LANGuestConnection guestConnection = m_connection.CreateConnectionToHost(session.SessionHost.PlayerId);
                    LANGuestLobby lobby = new LANGuestLobby(session, guestConnection);
                    m_availableSessionLobbies.Add(lobby);
                    // Kept in step with m_availableSessionLobbies. handleSessionClosing and
                    // handleGameStarting remove the session again.
                    m_availableSessions.AddExistingSession(session);
                    lobby.SessionClosed += new MultiplayerLobbyEventHandler(handleSessionClosing);
                    lobby.SessionStarted += new MultiplayerLobbyEventHandler(handleGameStarting);
                    // A start signal is handled like a session start, and handleGameStarting
                    // detaches all three handlers.
                    lobby.StartSignalReceived += new MultiplayerLobbyEventHandler(handleGameStarting);
                    openNewLobby(lobby);
                }
                else
                {
                    m_logger.BufferWarning("Received session data over the local network where session ID was uninitialized. This shouldn't happen. Be vigilant and alert your nearest network programmer.");
                }
            }
            catch (SerializationException exception)
            {
                m_logger.BufferWarning("Badly formatted session data received as a discovery response over the local network.", exception);
                return;
            }
        }
    }
}
