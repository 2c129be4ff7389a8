/*
 * Runs the game client's link to the lobby server over a Lidgren NetPeer. Start opens the socket
 * and moves Status from OFF to DISCONNECTED. InitiateConnection then sends only a discovery
 * request; the real Connect happens later in MaintainConnection, when the discovery response
 * arrives. MaintainConnection has to be called repeatedly, usually each frame. It drains every
 * queued incoming message, updates Status and the NetworkStatus UI, and forwards session lists to
 * SessionListReceived subscribers. The server connection is taken to be the peer's first
 * connection. Outgoing messages go out at once through SendMessage, or wait in a buffer that
 * drains one message per MaintainConnection call.
 */
namespace Interplanetary.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.NetworkInformation;
    using Lidgren.Network;
    using UnityEngine;

    public class OnlineLobbyConnection
    {
        /// <summary>
        /// FIFO queue of messages that wait for the server connection; only
        /// sendBufferedServerMessages removes entries.
        /// </summary>
        private List<OutgoingNetworkMessage> m_bufferedOutGoingMessages;
        private Log m_logger;

        public OnlineLobbyConnection()
        {
            // Lidgren only lets peers with the same application identifier discover and connect to
            // each other, so the lobby server must use this string too.
            NetPeerConfiguration peerConfiguration = new NetPeerConfiguration("norderio_interplanetary");
            // Lidgren turns some message types off by default, including approval, discovery and
            // latency updates; they only reach ReadMessage once they are enabled here.
            peerConfiguration.EnableMessageType(NetIncomingMessageType.ConnectionApproval);
            peerConfiguration.EnableMessageType(NetIncomingMessageType.ConnectionLatencyUpdated);
            peerConfiguration.EnableMessageType(NetIncomingMessageType.Data);
            peerConfiguration.EnableMessageType(NetIncomingMessageType.DebugMessage);
            peerConfiguration.EnableMessageType(NetIncomingMessageType.DiscoveryResponse);
            peerConfiguration.EnableMessageType(NetIncomingMessageType.Error);
            peerConfiguration.EnableMessageType(NetIncomingMessageType.ErrorMessage);
            peerConfiguration.EnableMessageType(NetIncomingMessageType.NatIntroductionSuccess);
            peerConfiguration.EnableMessageType(NetIncomingMessageType.StatusChanged);
            peerConfiguration.EnableMessageType(NetIncomingMessageType.VerboseDebugMessage);
            peerConfiguration.EnableMessageType(NetIncomingMessageType.WarningMessage);
            peerConfiguration.EnableMessageType(NetIncomingMessageType.DiscoveryRequest);
            // Socket buffer sizes in bytes.
            peerConfiguration.SendBufferSize = 500000;
            peerConfiguration.ReceiveBufferSize = 500000;
            // Measured in seconds, so a server that stays silent for 30 seconds is dropped.
            peerConfiguration.ConnectionTimeout = 30f;
            // The port is kept in PlayerPrefs as a float and truncated by the cast, so 14242.9
            // becomes 14242; GetFloat returns 0 when the key is absent.
            peerConfiguration.Port = (int)PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.network_port.ToString());
            // Unconnected data is turned off, so ReadMessage never returns it and
            // MaintainConnection needs no case for it.
            peerConfiguration.DisableMessageType(NetIncomingMessageType.UnconnectedData);
            peerConfiguration.AcceptIncomingConnections = true;

            // The peer is only configured here; nothing opens the socket until Start.
            Peer = new NetPeer(peerConfiguration);
            m_bufferedOutGoingMessages = new List<OutgoingNetworkMessage>();

            m_logger = new Log("online_lobby_connection");
            // OFF means the peer is not running; Start and Shutdown move between OFF and
            // DISCONNECTED, while status-change messages set CONNECTED.
            this.Status = ConnectionStatus.OFF;
        }

        /// <summary>
        /// Private backing delegate, so only this class can raise the event; the public event below
        /// only adds and removes handlers.
        /// </summary>
        private event IncomingMessageHandler OnSessionListReceive;

        public event IncomingMessageHandler SessionListReceived
        {
            add { this.OnSessionListReceive += value; }
            remove { this.OnSessionListReceive -= value; }
        }

        public ConnectionStatus Status { get; protected set; }
        public NetPeer Peer { get; private set; }
        /// <summary>
        /// Lidgren's unique identifier while the peer runs; it reads 0 before Start or after
        /// Shutdown, and callers use it as the local player's identifier.
        /// </summary>
        public long ID
        {
            get
            {
                long uniqueID;

                if (this.Peer.Status != NetPeerStatus.NotRunning)
                {
                    uniqueID = this.Peer.UniqueIdentifier;
                }
                else
                {
                    uniqueID = 0;
                }

                return uniqueID;
            }
        }
        /// <summary>
        /// Returns the first peer connection, or null when there is none or when reading it throws;
        /// both SendMessage and the buffered send rely on null meaning "not connected".
        /// </summary>
        public NetConnection ServerConnection
        {
            get
            {
                NetConnection serverConnection = null;

                if (this.Peer.ConnectionsCount > 0)
                {
                    try
                    {
                        serverConnection = this.Peer.Connections[0];
                    }
                    catch
                    {
                        serverConnection = null;
                    }                    
                }

                return serverConnection;
            }
        }
        /// <summary>
        /// Stays null until a discovery response has been read in MaintainConnection.
        /// </summary>
        public IPEndPoint OwnPublicEndPoint { get; private set; }

        /// <summary>
        /// Must be called before InitiateConnection; it returns the port the peer is actually
        /// using.
        /// </summary>
        public int Start()
        {
            this.Peer.Start();
            this.Status = ConnectionStatus.DISCONNECTED;
            return this.Peer.Port;
        }

        /// <summary>
        /// Stops the peer and sends the message to connected peers as the reason for disconnecting;
        /// Status returns to OFF.
        /// </summary>
        public void Shutdown(string disconnectMessage)
        {
            this.Peer.Shutdown(disconnectMessage);
            this.Status = ConnectionStatus.OFF;
        }

        /// <summary>
        /// IPAddress.Parse throws FormatException on a string that is not an IP literal, so host
        /// names are not accepted here.
        /// </summary>
        public void InitiateConnection(string serverIPAddress, int serverPort)
        {
            IPAddress ipAddress = IPAddress.Parse(serverIPAddress);
            IPEndPoint serverEndPoint = new IPEndPoint(ipAddress, serverPort);

            // Only a discovery request is sent; the connection attempt is made when the
            // DiscoveryResponse case below handles the reply.
            this.Peer.DiscoverKnownPeer(serverEndPoint);
        }

        /// <summary>
        /// Reads messages until the queue is empty, so one call handles everything that arrived
        /// since the last call, and then sends at most one buffered message.
        /// </summary>
        public void MaintainConnection()
        {
            NetIncomingMessage incomingMessage;
            while ((incomingMessage = this.Peer.ReadMessage()) != null)
            {
                switch (incomingMessage.MessageType)
                {
                    // These four log message types fall through to one shared handler and are all
                    // buffered as warnings.
                    case NetIncomingMessageType.VerboseDebugMessage:

                    case NetIncomingMessageType.DebugMessage:

                    case NetIncomingMessageType.WarningMessage:

                    case NetIncomingMessageType.ErrorMessage:

                        m_logger.BufferWarning("Lidgren message: " + incomingMessage.ReadString());
                        break;

                    case NetIncomingMessageType.DiscoveryResponse:

                        // The discovery response is read as an IPEndPoint and stored as this
                        // client's public end point.
                        this.OwnPublicEndPoint = incomingMessage.ReadIPEndPoint();

                        // The NetworkStatus UI gets the external and internal ports and then
                        // starts UPnP forwarding; an object tagged NetworkStatusLobby must exist
                        // in the scene.
                        GameObject.FindGameObjectWithTag("NetworkStatusLobby").GetComponent<NetworkStatus>().UpdateExternalEndPoint(this.OwnPublicEndPoint.Port);
                        GameObject.FindGameObjectWithTag("NetworkStatusLobby").GetComponent<NetworkStatus>().UpdateInternalEndPoint(Peer.Port);
                        GameObject.FindGameObjectWithTag("NetworkStatusLobby").GetComponent<NetworkStatus>().InitUPnPForward();

                        NetOutgoingMessage connectionApprovalRequest = this.Peer.CreateMessage();
                        // The approval hail carries the first local host address, or IPAddress.Any
                        // when there is none, together with the peer's port.
                        IPAddress[] ipAddresses = Dns.GetHostAddresses(Dns.GetHostName());
                        IPAddress externalIP = ipAddresses.Length > 0 ? ipAddresses[0] : IPAddress.Any;
                        connectionApprovalRequest.Write(new IPEndPoint(externalIP, this.Peer.Port));
                            
                        // The connection goes to whichever end point answered the discovery, not
                        // to the address passed to InitiateConnection.
                        this.Peer.Connect(incomingMessage.SenderEndPoint, connectionApprovalRequest);
                        break;

                    case NetIncomingMessageType.StatusChanged:

                        try
                        {
                            // A Lidgren status-change message holds the new status as a byte,
                            // followed by a reason string.
                            NetConnectionStatus newStatus = (NetConnectionStatus)incomingMessage.ReadByte();

                            switch (newStatus)
                            {
                                case NetConnectionStatus.Disconnecting:

                                    this.Status = ConnectionStatus.DISCONNECTED;
                                    break;

                                case NetConnectionStatus.Disconnected:

                                    this.Status = ConnectionStatus.DISCONNECTED;
                                    break;

                                case NetConnectionStatus.Connected:

                                    this.Status = ConnectionStatus.CONNECTED;
                                    // The UI is refreshed only when the connection that came up is
                                    // the one ServerConnection reports, meaning the first
                                    // connection.
                                    if (incomingMessage.SenderConnection.Equals(this.ServerConnection))
                                    {
                                        GameObject.FindGameObjectWithTag ("playerCounter").GetComponent<OnlineRefreshOnConnect>().RefreshOnlineList();
                                        GameObject.FindGameObjectWithTag ("NetworkStatusLobby").GetComponent<NetworkStatus>().UpdateNetworkStatus("Online");
                                        GameObject.FindGameObjectWithTag ("NetworkStatusLobby").GetComponent<NetworkStatus>().SetButtonStates(true);
                                    }
                                    break;

                                case NetConnectionStatus.None:
                                    this.Status = ConnectionStatus.OFF;
                                    break;

                                default:
                                    break;
                            }

                            // The reason string is read so that a message with missing contents
                            // throws NetException, which is caught below.
                            string contentStatus = incomingMessage.ReadString();
                        }
                        catch (NetException ex)
                        {
                            m_logger.BufferWarning("Received a status change message from the library that didn't have the expected contents.", ex);
                        }

                        break;

                    case NetIncomingMessageType.ConnectionLatencyUpdated:
                        break;

                    case NetIncomingMessageType.Data:

                        try
                        {
                            // The first byte of a data message is the MessageType, the same layout
                            // SendMessage writes.
                            MessageType messageType = (MessageType)incomingMessage.ReadByte();
                            switch (messageType)
                            {
                                // Only session lists are handled; the handler gets the message
                                // wrapped after the type byte has been read.
                                case MessageType.SESSIONS_LIST:

                                    if (this.OnSessionListReceive != null)
                                    {
                                        this.OnSessionListReceive(new IncomingNetworkMessage(incomingMessage));
                                    }
                                    
                                    break;

                                default:
                                    m_logger.BufferInfo("Received a message from lobby server with a type we don't care about. Type of the message: " + messageType + ". Did you add a enw message type and forgot to add it to the receiving switch case?");
                                    break;
                            }
                        }
                        catch (NetException ex)
                        {
                            m_logger.BufferWarning("Received a custom data message that didn't have expected contents. Message was received from " + incomingMessage.SenderEndPoint.ToString() + ".", ex);
                        }

                        break;

                    // Error means Lidgren received a corrupted packet; it is only logged.
                    case NetIncomingMessageType.Error:
                        m_logger.BufferDebug("Received a corrupted network message. This should never happen, something might be wrong.");
                        break;

                    default:
                        break;
                }

                // Every message is recycled back to Lidgren's pool once it has been handled,
                // whatever its type, so it must not be used after this line.
                this.Peer.Recycle(incomingMessage);
            }

            this.sendBufferedServerMessages();
        }

        /// <summary>
        /// Sends one message per call so a backlog drains at one message per frame in order. If the
        /// server is not connected the message stays buffered for a later call.
        /// </summary>
        private void sendBufferedServerMessages()
        {
            // With no server connection nothing is removed, so the message at the head waits for a
            // later call.
            if (m_bufferedOutGoingMessages.Count > 0 && this.ServerConnection != null)
            {
                this.SendMessage(m_bufferedOutGoingMessages[0]);
                m_bufferedOutGoingMessages.Remove(m_bufferedOutGoingMessages[0]);
            }
        }

        /// <summary>
        /// Messages are sent in the order they are added, at one message per MaintainConnection
        /// call.
        /// </summary>
        public void AddBufferedServerMessage(OutgoingNetworkMessage _bufferedMessage)
        {
            m_bufferedOutGoingMessages.Add(_bufferedMessage);
        }

        /// <summary>
        /// Sends at once with reliable ordered delivery; without a server connection the message is
        /// only logged and then dropped, not buffered.
        /// </summary>
        public void SendMessage(OutgoingNetworkMessage message)
        {
            NetConnection serverConnection = this.ServerConnection;
            if (serverConnection != null)
            {
                const int MESSAGE_TYPE_IN_BYTES = sizeof(byte);
                const int STRING_LENGTH_IN_BYTES = sizeof(Int32);

                // Capacity is the UTF-8 byte count plus 4 for a length prefix plus 1 type byte;
                // "abc" gives 3 + 4 + 1 = 8 bytes.
                int stringInBytes = System.Text.Encoding.UTF8.GetByteCount(message.Contents) + STRING_LENGTH_IN_BYTES;
                int totalBytes = MESSAGE_TYPE_IN_BYTES + stringInBytes;

                NetOutgoingMessage outgoingMessage = this.Peer.CreateMessage(totalBytes);
                message.Serialize(outgoingMessage);
                
                this.Peer.SendMessage(outgoingMessage, serverConnection, NetDeliveryMethod.ReliableOrdered);
            }
            else
            {
                m_logger.BufferDebug("Cannot send network message to the lobby server, connection to server has not been established.");
            }
        }
    }
}
