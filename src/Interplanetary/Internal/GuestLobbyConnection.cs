/*
 * Holds a guest's connection state and turns what a subclass reads from the network into lobby
 * events. A subclass uses the peer from SessionConnection, fills m_hostConnection and
 * m_guestConnections, updates Status, and calls the protected raise methods. Each raise method
 * invokes a private event. Outside code attaches and detaches handlers only through the matching
 * public event. ConnectionForGameplay wraps the same peer, host connection and guest list on first
 * read, so gameplay traffic reuses the connections the lobby set up. Shutdown closes the peer,
 * drops the host connection and returns Status to OFF.
 */
using System.Collections.Generic;
using Lidgren.Network;

namespace Interplanetary.Internal
{
    /// <summary>
    /// Base for a guest player's connection to a session. Subclasses read the network and report
    /// what they read through the raise methods below; the guest lobbies listen to the events.
    /// </summary>
    public abstract class GuestLobbyConnection : SessionConnection
    {
        /// <summary>
        /// Connection to the session host, null until the host is connected.
        /// </summary>
        protected NetConnection m_hostConnection;

        /// <summary>
        /// Connections to the other guests of the session.
        /// </summary>
        protected List<NetConnection> m_guestConnections;

        /// <summary>
        /// Made on first use of ConnectionForGameplay, so every gameplay server shares one.
        /// </summary>
        protected NetworkGameplayConnection m_connectionForGameplay;

        /// <summary>
        /// Starts with no host, an empty guest list, no gameplay wrapper and Status OFF. m_peer is
        /// not assigned in this constructor.
        /// </summary>
        public GuestLobbyConnection()
        {
            m_hostConnection = null;
            m_guestConnections = new List<NetConnection>();
            m_connectionForGameplay = null;
            Status = ConnectionStatus.OFF;
        }

        /// <summary>
        /// State of the connection to the session host.
        /// </summary>
        public ConnectionStatus Status { get; protected set; }

        /// <summary>
        /// The same peer, wrapped for gameplay traffic with the host and the other guests.
        /// </summary>
        public NetworkGameplayConnection ConnectionForGameplay
        {
            get
            {
                // The wrapper is built on the first read and then reused. m_hostConnection is read
                // only at that moment, so a later assignment to the field does not reach the
                // wrapper. The guest list is passed as the same list object, and no copy is made
                // here.
                if (m_connectionForGameplay == null)
                {
                    m_connectionForGameplay = new NetworkGameplayConnection(m_peer, m_hostConnection, m_guestConnections);
                }
                return m_connectionForGameplay;
            }
        }

        /// <summary>
        /// Subclasses may override this. The guest list and the gameplay wrapper are left untouched
        /// here.
        /// </summary>
        public virtual void Shutdown(string disconnectMessage)
        {
            m_peer.Shutdown(disconnectMessage);
            m_hostConnection = null;
            Status = ConnectionStatus.OFF;
        }

        #region Events

        /// <summary>
        /// These are the private backing events. Outside code can only add and remove handlers
        /// through the public events below, and only this class's raise methods invoke them.
        /// </summary>
        private event IncomingMessageHandler OnPlayerJoined;
        private event IncomingMessageHandler OnPlayerLeft;
        private event IncomingMessageHandler OnChatMessageReceived;
        private event IncomingMessageHandler OnSolarSystemSettingsReceived;
        private event IncomingMessageHandler OnLocalPlayerAssignedId;
        private event IncomingMessageHandler OnSessionDataUpdateReceived;
        private event IncomingMessageHandler OnPromotedToHost;
        /// <summary>
        /// NetworkEventHandler events carry no arguments. The IncomingMessageHandler ones pass on
        /// the received message.
        /// </summary>
        private event NetworkEventHandler OnNetworkReadyForGameplay;
        private event NetworkEventHandler OnGameStarted;
        private event NetworkEventHandler OnPermittedToStart;
        private event NetworkEventHandler OnSessionClosed;

        public event IncomingMessageHandler PlayerJoined
        {
            add { OnPlayerJoined += value; }
            remove { OnPlayerJoined -= value; }
        }

        public event IncomingMessageHandler PlayerLeft
        {
            add { OnPlayerLeft += value; }
            remove { OnPlayerLeft -= value; }
        }

        public event IncomingMessageHandler ChatMessageReceived
        {
            add { OnChatMessageReceived += value; }
            remove { OnChatMessageReceived -= value; }
        }

        public event IncomingMessageHandler SolarSystemSettingsReceived
        {
            add { OnSolarSystemSettingsReceived += value; }
            remove { OnSolarSystemSettingsReceived -= value; }
        }

        public event IncomingMessageHandler LocalPlayerAssignedId
        {
            add { OnLocalPlayerAssignedId += value; }
            remove { OnLocalPlayerAssignedId -= value; }
        }

        public event IncomingMessageHandler SessionDataUpdateReceived
        {
            add { OnSessionDataUpdateReceived += value; }
            remove { OnSessionDataUpdateReceived -= value; }
        }

        public event IncomingMessageHandler PromotedToHost
        {
            add { OnPromotedToHost += value; }
            remove { OnPromotedToHost -= value; }
        }

        /// <summary>
        /// Raised once this guest is connected to every other guest of the session.
        /// </summary>
        public event NetworkEventHandler NetworkReadyForGameplay
        {
            add { OnNetworkReadyForGameplay += value; }
            remove { OnNetworkReadyForGameplay -= value; }
        }

        public event NetworkEventHandler GameStarted
        {
            add { OnGameStarted += value; }
            remove { OnGameStarted -= value; }
        }

        public event NetworkEventHandler PermittedToStart
        {
            add { OnPermittedToStart += value; }
            remove { OnPermittedToStart -= value; }
        }

        public event NetworkEventHandler SessionClosed
        {
            add { OnSessionClosed += value; }
            remove { OnSessionClosed -= value; }
        }

        #endregion

        #region Event Raising

        /// <summary>
        /// Every raise method does nothing when no handler is attached, because invoking a null
        /// delegate would throw.
        /// </summary>
        protected void raisePlayerJoinedEvent(IncomingNetworkMessage message)
        {
            if (OnPlayerJoined != null)
                OnPlayerJoined(message);
        }

        protected void raisePlayerLeftEvent(IncomingNetworkMessage message)
        {
            if (OnPlayerLeft != null)
                OnPlayerLeft(message);
        }

        protected void raiseChatMessageReceived(IncomingNetworkMessage message)
        {
            if (OnChatMessageReceived != null)
                OnChatMessageReceived(message);
        }

        protected void raiseSolarSystemSettingsReceivedEvent(IncomingNetworkMessage message)
        {
            if (OnSolarSystemSettingsReceived != null)
                OnSolarSystemSettingsReceived(message);
        }

        /// <summary>
        /// Raises LocalPlayerAssignedId.
        /// </summary>
        protected void raisePlayedIdAssignedEvent(IncomingNetworkMessage message)
        {
            if (OnLocalPlayerAssignedId != null)
                OnLocalPlayerAssignedId(message);
        }

        /// <summary>
        /// Raises SessionDataUpdateReceived.
        /// </summary>
        protected void raiseSessionUpdateEvent(IncomingNetworkMessage message)
        {
            if (OnSessionDataUpdateReceived != null)
                OnSessionDataUpdateReceived(message);
        }

        /// <summary>
        /// Raises PromotedToHost.
        /// </summary>
        protected void raisePromotionToHostEvent(IncomingNetworkMessage message)
        {
            if (OnPromotedToHost != null)
                OnPromotedToHost(message);
        }

        /// <summary>
        /// Raises NetworkReadyForGameplay.
        /// </summary>
        protected void raiseConnectionsReadyEvent()
        {
            if (OnNetworkReadyForGameplay != null)
                OnNetworkReadyForGameplay();
        }

        protected void raiseGameStartEvent()
        {
            if (OnGameStarted != null)
                OnGameStarted();
        }

        protected void raisePermittedToStartEvent()
        {
            if (OnPermittedToStart != null)
                OnPermittedToStart();
        }

        protected void raiseSessionClosedEvent()
        {
            if (OnSessionClosed != null)
                OnSessionClosed();
        }

        #endregion
    }
}
