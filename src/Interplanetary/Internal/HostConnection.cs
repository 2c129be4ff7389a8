using System.Collections.Generic;
using Lidgren.Network;

namespace Interplanetary.Internal
{
    /// <summary>
    /// Base for the session host's connection. Subclasses read the network and report guests
    /// joining, leaving, getting ready and dropping through the raise methods below.
    /// </summary>
    public abstract class HostConnection : SessionConnection
    {
        /// <summary>
        /// Connections to the guests of the session.
        /// </summary>
        protected List<NetConnection> m_guestConnections;

        private NetworkGameplayConnection m_connectionForGameplay;

        public HostConnection()
        {
            m_guestConnections = new List<NetConnection>();
            m_connectionForGameplay = null;
        }

        /// <summary>
        /// The same peer, wrapped for gameplay traffic with the guests. Made once, so every gameplay
        /// server shares one.
        /// </summary>
        public NetworkGameplayConnection ConnectionForGameplay
        {
            get
            {
                if (m_connectionForGameplay == null)
                {
                    m_connectionForGameplay = new NetworkGameplayConnection(m_peer, m_guestConnections);
                }
                return m_connectionForGameplay;
            }
        }

        /// <summary>
        /// Starts the peer, binding its port.
        /// </summary>
        public void Start()
        {
            m_peer.Start();
        }

        public virtual void Shutdown(string disconnectMessage)
        {
            m_peer.Shutdown(disconnectMessage);
        }

        #region Events

        private event IncomingMessageHandler OnPlayerJoined;
        private event IncomingMessageHandler OnPlayerLeft;
        private event IncomingMessageHandler OnGuestReportedReady;
        private event UnconnectedDataHandler OnGuestDisconnected;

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

        /// <summary>
        /// A guest is connected to everyone it needs and is ready to start the game.
        /// </summary>
        public event IncomingMessageHandler GuestReportedReady
        {
            add { OnGuestReportedReady += value; }
            remove { OnGuestReportedReady -= value; }
        }

        /// <summary>
        /// The argument is the ID of the guest whose connection dropped.
        /// </summary>
        public event UnconnectedDataHandler GuestDisconnected
        {
            add { OnGuestDisconnected += value; }
            remove { OnGuestDisconnected -= value; }
        }

        #endregion

        #region Event Raising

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

        protected void raiseGuestReportedReadyEvent(IncomingNetworkMessage message)
        {
            if (OnGuestReportedReady != null)
                OnGuestReportedReady(message);
        }

        protected void raiseGuestDisconnectedEvent(Identifier guestId)
        {
            if (OnGuestDisconnected != null)
                OnGuestDisconnected(guestId);
        }

        #endregion
    }
}
