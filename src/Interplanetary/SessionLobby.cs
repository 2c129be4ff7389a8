/*
 * Abstract base for the lobby of one game session, holding the session and the local player.
 * Subclasses provide the transport and call the protected handlers when a chat, joining, leaving
 * or session-data message arrives. Each handler deserializes the JSON contents, checks it against
 * uninitialized IDs and updates the session or the lobby UI. Malformed or invalid input is logged
 * and discarded. SessionClosed and SessionStarted are backed by private events, so subscribers are
 * notified only through the raise methods that subclasses call.
 */
namespace Interplanetary
{
    using System;
    using Interplanetary.Internal;
    using UnityEngine;
    using ServiceStack.Text;
    using System.Runtime.Serialization;

    public abstract class SessionLobby
    {
        private Log m_logger;

        public SessionLobby(GameSession session, MultiplayerPlayer localPlayer)
        {
            this.Session = session;
            this.LocalPlayer = localPlayer;
            m_logger = new Log("session_lobby");
        }

        /// <summary>
        /// LocalPlayer stays null here; the chat handler, ChangePlayerName and reportAsReadyToHost
        /// dereference it, so it must be set before any of them runs.
        /// </summary>
        public SessionLobby(GameSession session)
        {
            this.Session = session;
            this.LocalPlayer = null;
            m_logger = new Log("session_lobby");
        }

        /// <summary>
        /// Private backing delegates; the public events only add and remove handlers, and raising
        /// goes through the protected methods below.
        /// </summary>
        private event MultiplayerLobbyEventHandler OnSessionClosing;
        private event MultiplayerLobbyEventHandler OnSessionStarted;

        public event MultiplayerLobbyEventHandler SessionClosed
        {
            add { this.OnSessionClosing += value; }
            remove { this.OnSessionClosing -= value; }
        }

        public event MultiplayerLobbyEventHandler SessionStarted
        {
            add { this.OnSessionStarted += value; }
            remove { this.OnSessionStarted -= value; }
        }

        public GameSession Session { get; private set; }
        public MultiplayerPlayer LocalPlayer { get; set; }

        public abstract void LeaveSession();
        public abstract void SendChatMessage(string message);
        public abstract void CloseLobby();
        public abstract bool MaintainConnection(float deltaTime);

        protected abstract void SendMessageToLobbyServer(OutgoingNetworkMessage message);

        protected virtual void handleChatMessageReceived(IncomingNetworkMessage chatMessage)
        {
            try
            {
                SessionChatMessage sessionChatMessage = JsonSerializer.DeserializeFromString<SessionChatMessage>(chatMessage.Contents);
                Identifier id = sessionChatMessage.PlayerId;

                // Chat from the local player is ignored here; only remote players' messages are
                // added to the chat list.
                if (id != LocalPlayer.PlayerId)
                {
                    string nickName = sessionChatMessage.PlayerName;
                    string messageContains = sessionChatMessage.ChatMessage;

                    Color color = Color.white;

                    // The session host's messages get one fixed color and every other remote
                    // player gets a near-white one.
                    if (id.Equals(this.Session.SessionHost.PlayerId))
                    {
                        color = new Color(1.0f, 0.466666675f, 0.0509803928f);
                    }
                    else
                    {
                        color = new Color(245.0f / 255.0f, 245.0f / 255.0f, 245.0f / 255.0f);
                    }

                    ChatMessage newMessage = new ChatMessage(nickName, color, messageContains, false);

                    LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.GetCurrentLobbyChat ().AddMessageToList (newMessage);
                }
            }
            catch (SerializationException ex)
            {
                m_logger.BufferWarning("Badly formatted chat message received over the network.", ex);
            }
        }

        protected virtual void handleJoiningPlayerNotification(IncomingNetworkMessage joiningNotification)
        {
            try
            {
                MultiplayerPlayer joiningPlayer = JsonSerializer.DeserializeFromString<MultiplayerPlayer>(joiningNotification.Contents);
                // A player is added only with a name other than the empty string and an
                // initialized ID.
                bool notificationValid = (joiningPlayer.PlayerName != string.Empty && joiningPlayer.PlayerId != NetworkingConstants.UNINITIALIZED_PLAYER_ID);

                if (notificationValid)
                {
                    this.Session.AddPlayer(joiningPlayer);
                }
                else
                {
                    m_logger.BufferWarning("Invalid joining notification received over the network.");
                }
            }
            catch (SerializationException ex)
            {
                m_logger.BufferWarning("Badly formatted joining notification received over the network.", ex);
            }
        }

        protected virtual void handlePlayerLeavingNotification(IncomingNetworkMessage leaveNotification)
        {
            try
            {
                Identifier playerId = JsonSerializer.DeserializeFromString<Identifier>(leaveNotification.Contents);

                // The uninitialized player ID marks an invalid notification, so nothing is
                // removed.
                if (playerId != NetworkingConstants.UNINITIALIZED_PLAYER_ID)
                {
                    // The player is removed from the session and from the displayed player list.
                    this.Session.RemovePlayer(playerId);
                    LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.GetCurrentPlayerListUpdater().RemovePlayerFromList(playerId);
                }
                else
                {
                    m_logger.BufferWarning("Invalid player leaving notification received over the network.");
                }
            }
            catch (SerializationException ex)
            {
                m_logger.BufferWarning("Badly formatted leaving notification received over the network.", ex);
            }
        }

        protected void updateSessionData(IncomingNetworkMessage sessionDataUpdate)
        {
            try
            {
                SessionData sessionData = JsonSerializer.DeserializeFromString<SessionData>(sessionDataUpdate.Contents);
                // An update is applied only when its session ID is initialized, and it then
                // replaces the whole session data.
                bool updateValid = (sessionData.SessionId != NetworkingConstants.UNINITIALIZED_SESSION_ID);

                if (updateValid)
                {
                    this.Session.SessionData = sessionData;
                }
                else
                {
                    m_logger.BufferWarning("Invalid session data update message received over the network.");
                }
            }
            catch (SerializationException ex)
            {
                m_logger.BufferWarning("Badly formatted session data update message received over the network.", ex);
            }
        }

        public void ChangePlayerName(string newName)
        {
            this.LocalPlayer.PlayerName = newName;
        }

        /// <summary>
        /// Invoked with this lobby as the argument; OnlineMainLobby uses it to remove the session
        /// and close the lobby.
        /// </summary>
        protected void raiseSessionClosingEvent()
        {
            if (OnSessionClosing != null)
            {
                OnSessionClosing(this);
            }
        }

        protected void raiseSessionStartingEvent()
        {
            if (OnSessionStarted != null)
            {
                OnSessionStarted(this);
            }
        }

        /// <summary>
        /// Sends the local player's ID as JSON under READY_TO_HOST_CONFIRM through the subclass's
        /// lobby-server transport.
        /// </summary>
        protected void reportAsReadyToHost()
        {
            string readyToHostMessageAsXML = JsonSerializer.SerializeToString<Identifier>(this.LocalPlayer.PlayerId);
            OutgoingNetworkMessage readyToHostMessage = new OutgoingNetworkMessage(MessageType.READY_TO_HOST_CONFIRM, readyToHostMessageAsXML);
            this.SendMessageToLobbyServer(readyToHostMessage);
        }
    }
}
