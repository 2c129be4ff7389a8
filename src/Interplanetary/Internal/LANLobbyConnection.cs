/*
 * Wraps a Lidgren NetPeer that only broadcasts LAN discovery requests and reads the replies,
 * raising AvailablePeerFound once for each newly seen host. The caller constructs it, calls Start,
 * then DiscoverAvailablePeers, and must call MaintainConnection repeatedly, since replies are only
 * processed there. Host endpoints from replies are kept in a dictionary keyed by host identifier,
 * which CreateConnectionToHost reads to build a guest connection. UnregisterHost and Shutdown
 * remove entries, so a later reply from that host is treated as new again.
 */
using System.Collections.Generic;
using System.Net;
using ServiceStack.Text;
using Lidgren.Network;


namespace Interplanetary.Internal
{
    /// <summary>
    /// Class for all the network traffic that starts inside the session logic and is intended to be sent to the LAN
    /// in search for a free host.
    /// </summary>
    public class LANLobbyConnection
    {
        /// <summary>
        /// Holds the addresses of current hosts. Used by guests to keep track of which hosts no longer reply.
        /// </summary>
        private Dictionary<Identifier, IPEndPoint> m_hostEndPoints;

        private Log m_logger;

        public LANLobbyConnection()
        {
            // Lidgren peers only exchange messages, discovery included, with peers using the same
            // application identifier string, so hosts must be configured with this exact value.
            var configuration = new NetPeerConfiguration("norderio_interplanetary");
            configuration.EnableMessageType(NetIncomingMessageType.DebugMessage);
            // Lidgren disables discovery responses by default; without this line no host reply
            // would ever reach MaintainConnection.
            configuration.EnableMessageType(NetIncomingMessageType.DiscoveryResponse);
            configuration.EnableMessageType(NetIncomingMessageType.Error);
            configuration.EnableMessageType(NetIncomingMessageType.ErrorMessage);
            configuration.EnableMessageType(NetIncomingMessageType.VerboseDebugMessage);
            configuration.EnableMessageType(NetIncomingMessageType.WarningMessage);
            // Buffer sizes are in bytes.
            configuration.SendBufferSize = 500000;
            configuration.ReceiveBufferSize = 500000;
            // Connection-related types are turned off because this peer never connects. Hosts are
            // reached through the separate LANGuestConnection built in CreateConnectionToHost.
            configuration.DisableMessageType(NetIncomingMessageType.ConnectionApproval);
            configuration.DisableMessageType(NetIncomingMessageType.ConnectionLatencyUpdated);
            configuration.DisableMessageType(NetIncomingMessageType.Data);
            configuration.DisableMessageType(NetIncomingMessageType.DiscoveryRequest);
            configuration.DisableMessageType(NetIncomingMessageType.NatIntroductionSuccess);
            configuration.DisableMessageType(NetIncomingMessageType.StatusChanged);
            configuration.DisableMessageType(NetIncomingMessageType.UnconnectedData);
            configuration.AcceptIncomingConnections = false;
            Peer = new NetPeer(configuration);

            m_hostEndPoints = new Dictionary<Identifier, IPEndPoint>();

            m_logger = new Log("LAN_lobby_connection");
        }

        /// <summary>
        /// Private backing event, so outside code can only subscribe or unsubscribe. It is null
        /// when there are no subscribers, hence the check before raising it.
        /// </summary>
        private event IncomingMessageHandler OnAvailablePeerFound;

        public event IncomingMessageHandler AvailablePeerFound
        {
            add
            {
                OnAvailablePeerFound += value;
            }
            remove
            {
                OnAvailablePeerFound -= value;
            }
        }

        public NetPeer Peer
        {
            get; private set;
        }
        
        public void Start()
        {
            Peer.Start();
        }

        /// <summary>
        /// Clearing the endpoints means every host is reported afresh if discovery runs again.
        /// </summary>
        public void Shutdown(string disconnectMessage)
        {
            Peer.Shutdown(disconnectMessage);
            m_hostEndPoints.Clear();
        }

        /// <summary>
        /// The broadcast only sends the request. Replies arrive later and are handled during
        /// MaintainConnection.
        /// </summary>
        public void DiscoverAvailablePeers(int port)
        {
            Peer.DiscoverLocalPeers(port);
        }

        public void MaintainConnection()
        {
            /* Unless the host does not check if there is an available peer at any given
             * moment, i.e. only checks for unclaimed peers before starting handling some client and
             * discontinues checks after that, this method does not have to account for any
             * weirdly initiated connections. Because the the lobby logic will start when
             * the player manually chooses to host or join a session to a lobby, and this method
             * shouldn't just ignore half connections just because the host player didn't want to check
             * for available guests.
             */
            NetIncomingMessage incomingMessage;
            // ReadMessage returns null once the queue is empty, so each call drains every pending
            // message without blocking.
            while ((incomingMessage = Peer.ReadMessage()) != null)
            {
                switch (incomingMessage.MessageType)
                {
                    case NetIncomingMessageType.VerboseDebugMessage:
                    case NetIncomingMessageType.DebugMessage:
                        break;
                    case NetIncomingMessageType.ErrorMessage:
                        m_logger.BufferWarning("Lidgren message: " + incomingMessage.ReadString());
                        break;
                    case NetIncomingMessageType.WarningMessage:
                        m_logger.BufferWarning("Lidgren message: " + incomingMessage.ReadString());
                        break;
                    case NetIncomingMessageType.DiscoveryResponse:
                        // A response too short for the reads below makes Lidgren throw
                        // NetException. The catch logs it and skips only that message, and the
                        // loop continues.
                        try
                        {
                            // The reply is read as the host identifier string followed by a type
                            // byte. This order must match what the host writes.
                            var hostId = new Identifier(incomingMessage.ReadString());
                            // A repeat reply from a host already registered, for example after a
                            // second broadcast, is only logged. The event is not raised twice, and
                            // the type byte is not read.
                            if (!m_hostEndPoints.ContainsKey(hostId))
                            {
                                MessageType type = (MessageType)incomingMessage.ReadByte();
                                if (type == MessageType.AVAILABLE_LAN_HOST)
                                {
                                    // The endpoint is stored before the event fires, so a handler
                                    // that calls CreateConnectionToHost with this host ID finds
                                    // it.
                                    m_hostEndPoints.Add(hostId, incomingMessage.SenderEndPoint);
                                    if (OnAvailablePeerFound != null)
                                    {
                                        OnAvailablePeerFound(new IncomingNetworkMessage(incomingMessage));
                                    }
                                }
                                else
                                {
                                    m_logger.BufferDebug("Received a discovery response without the type AVAILABLE_LAN_HOST. There is probably a bug somewhere. Get it fixed.");
                                }
                            }
                            else
                            {
                                m_logger.BufferInfo("Received a discovery response from host " + hostId.ToString() +
                                    " that's already added to the collection of host endpoints.");
                            }
                        }
                        catch (NetException exception)
                        {
                            m_logger.BufferWarning("Received a discovery response from the local network" +
                            " that didn't have expected contents. Response was received from " + incomingMessage.SenderEndPoint.ToString() +
                            ".", exception);
                        }
                        break;
                    case NetIncomingMessageType.Error:
                        m_logger.BufferDebug("Received a corrupted network message. This should never happen, something might be wrong.");
                        break;
                    default:
                        break;
                }
                // Each message goes back to Lidgren's pool after handling, whatever its type,
                // including responses whose reads failed.
                Peer.Recycle(incomingMessage);
            }
        }

        public void UnregisterHost(Identifier hostId)
        {
            // Dictionary.Remove returns false for an unknown ID. That case is only logged.
            var success = m_hostEndPoints.Remove(hostId);
            if (!success)
            {
                m_logger.BufferDebug("Tried to remove an IPEndPoint to host that wasn't in the collection.");
            }
        }

        /// <summary>
        /// Returns null when the host ID was never registered, or was removed by UnregisterHost or
        /// Shutdown. Callers must handle a null connection.
        /// </summary>
        public LANGuestConnection CreateConnectionToHost(Identifier hostId)
        {   
            LANGuestConnection connection = null;
            IPEndPoint hostAddress = null;
            if (m_hostEndPoints.TryGetValue(hostId, out hostAddress))
            {
                connection = new LANGuestConnection(hostAddress);
            }
            else
            {
                m_logger.BufferDebug("Tried to create a connection to a host whose ID wasn't found in the collection of registered hosts."
                    + " Attempted host ID: " + hostId.ToString() + ".");
            }

            return connection;
        }
    }
}
