using System.Collections.Generic;
using System.Net;
using Lidgren.Network;
using ServiceStack.Text;

namespace Interplanetary.Internal
{
    /// <summary>
    /// Host side of an online session. It shares the peer that talks to the lobby server: joins,
    /// leaves and chat come from the server, and once the server has introduced the guests to this
    /// peer they connect here directly, tell their IDs and public end points, and report ready.
    /// </summary>
    public class OnlineHostConnection : HostConnection
    {
        /// <summary>
        /// End points the server introduced, or that asked for this peer; only these are approved.
        /// </summary>
        private List<IPEndPoint> m_requestedConnections;
        /// <summary>
        /// Public end point of every guest of the session, from the server's introductions and the
        /// guests' own GUEST_ENDPOINT messages. This is what goes into the guest lists.
        /// </summary>
        private Dictionary<Identifier, IPEndPoint> m_guestEndPoints;
        private Log m_logger;

        private NetConnection ServerConnection { get; set; }

        public OnlineHostConnection(OnlineLobbyConnection mainLobbyConnection)
            : this(mainLobbyConnection.Peer, mainLobbyConnection.ServerConnection)
        {
            m_ownPublicEndPoint = mainLobbyConnection.OwnPublicEndPoint;
        }

        /// <summary>
        /// Takes over a peer that is already connected to the lobby server, e.g. a guest's after a
        /// promotion to host.
        /// </summary>
        public OnlineHostConnection(NetPeer peer, NetConnection serverConnection)
        {
            m_peer = peer;
            ServerConnection = serverConnection;

            m_requestedConnections = new List<IPEndPoint>();
            m_guestEndPoints = new Dictionary<Identifier, IPEndPoint>();

            m_logger = new Log("online_host_connection");
        }

        private event IncomingMessageHandler OnChatMessageReceived;
        private event IncomingMessageHandler OnSessionIdAssigned;

        public event IncomingMessageHandler ChatMessageReceived
        {
            add { OnChatMessageReceived += value; }
            remove { OnChatMessageReceived -= value; }
        }

        /// <summary>
        /// The lobby server gave the hosted session its ID (a JSON Identifier).
        /// </summary>
        public event IncomingMessageHandler SessionIdAssigned
        {
            add { OnSessionIdAssigned += value; }
            remove { OnSessionIdAssigned -= value; }
        }

        /// <summary>
        /// Reads everything received, from the lobby server and from guests, and raises the events.
        /// </summary>
        public override void MaintainConnection()
        {
            NetIncomingMessage incomingMessage;
            while ((incomingMessage = m_peer.ReadMessage()) != null)
            {
                switch (incomingMessage.MessageType)
                {
                    case NetIncomingMessageType.VerboseDebugMessage:
                    case NetIncomingMessageType.DebugMessage:
                    case NetIncomingMessageType.ConnectionLatencyUpdated:
                        break;

                    case NetIncomingMessageType.WarningMessage:
                    case NetIncomingMessageType.ErrorMessage:
                        m_logger.BufferWarning("Lidgren message: " + incomingMessage.ReadString());
                        break;

                    case NetIncomingMessageType.NatIntroductionSuccess:
                        // The server punched a way to a guest. The guest discovers this peer and
                        // connects, so it is only marked as expected here.
                        if (!m_requestedConnections.Contains(incomingMessage.SenderEndPoint))
                        {
                            m_requestedConnections.Add(incomingMessage.SenderEndPoint);
                        }
                        break;

                    case NetIncomingMessageType.DiscoveryRequest:
                        {
                            // Answered as guests answer each other: with the requester's end point.
                            NetOutgoingMessage response = m_peer.CreateMessage();
                            response.Write(incomingMessage.SenderEndPoint);
                            m_peer.SendDiscoveryResponse(response, incomingMessage.SenderEndPoint);

                            if (!m_requestedConnections.Contains(incomingMessage.SenderEndPoint))
                            {
                                m_requestedConnections.Add(incomingMessage.SenderEndPoint);
                            }
                        }
                        break;

                    case NetIncomingMessageType.ConnectionApproval:
                        if (m_requestedConnections.Contains(incomingMessage.SenderEndPoint))
                        {
                            incomingMessage.SenderConnection.Approve();
                        }
                        else
                        {
                            m_logger.BufferInfo("Connection request from " + incomingMessage.SenderEndPoint + " that the lobby server hasn't introduced, not approving it.");
                        }
                        break;

                    case NetIncomingMessageType.StatusChanged:
                        try
                        {
                            NetConnectionStatus status = (NetConnectionStatus)incomingMessage.ReadByte();
                            string reason = incomingMessage.ReadString();
                            handleStatusChange(incomingMessage.SenderConnection, status);
                        }
                        catch (NetException e)
                        {
                            m_logger.BufferWarning("Received a status change message that didn't have expected contents.", e);
                        }
                        break;

                    case NetIncomingMessageType.Data:
                        try
                        {
                            handleData(incomingMessage);
                        }
                        catch (NetException e)
                        {
                            m_logger.BufferWarning("Received a custom data message that didn't have expected contents. Message was received from " + incomingMessage.SenderEndPoint + ".", e);
                        }
                        break;

                    case NetIncomingMessageType.Error:
                        m_logger.BufferDebug("Received a corrupted network message. This should never happen, something might be wrong.");
                        break;

                    default:
                        break;
                }

                m_peer.Recycle(incomingMessage);
            }
        }

        private void handleStatusChange(NetConnection connection, NetConnectionStatus status)
        {
            if (connection == ServerConnection)
            {
                if (status == NetConnectionStatus.Disconnected)
                {
                    LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.ServerConnectionTimedOut();
                }
            }
            else if (status == NetConnectionStatus.Connected)
            {
                // Tell the guest who we are; it answers with its own ID.
                NetOutgoingMessage idMessage = m_peer.CreateMessage();
                idMessage.Write((byte)MessageType.PLAYER_ID);
                idMessage.Write(new Identifier(m_peer.UniqueIdentifier).ToString());
                m_peer.SendMessage(idMessage, connection, NetDeliveryMethod.ReliableOrdered);
            }
            else if (status == NetConnectionStatus.Disconnected)
            {
                Identifier guestId = new Identifier(connection.RemoteUniqueIdentifier);
                m_guestConnections.Remove(connection);
                raiseGuestDisconnectedEvent(guestId);
            }
        }

        private void handleData(NetIncomingMessage incomingMessage)
        {
            MessageType messageType = (MessageType)incomingMessage.ReadByte();
            NetConnection sender = incomingMessage.SenderConnection;

            switch (messageType)
            {
                case MessageType.SESSION_ID:
                    if (OnSessionIdAssigned != null)
                    {
                        OnSessionIdAssigned(new IncomingNetworkMessage(incomingMessage));
                    }
                    break;

                case MessageType.PLAYER_JOINED:
                    raisePlayerJoinedEvent(new IncomingNetworkMessage(incomingMessage));
                    break;

                case MessageType.PLAYER_LEFT:
                    raisePlayerLeftEvent(new IncomingNetworkMessage(incomingMessage));
                    break;

                case MessageType.CHAT_MESSAGE:
                    if (OnChatMessageReceived != null)
                    {
                        OnChatMessageReceived(new IncomingNetworkMessage(incomingMessage));
                    }
                    break;

                case MessageType.NAT_INTRODUCTION_ATTEMPT_HOST:
                    {
                        // The server is about to introduce a guest: its internal and external end
                        // points, its ID and ours.
                        IPEndPoint guestInternalEndPoint = incomingMessage.ReadIPEndPoint();
                        IPEndPoint guestExternalEndPoint = incomingMessage.ReadIPEndPoint();
                        Identifier guestId = new Identifier(incomingMessage.ReadString());
                        m_guestEndPoints[guestId] = guestExternalEndPoint;
                    }
                    break;

                case MessageType.PLAYER_ID:
                    {
                        // A guest connected directly to us.
                        Identifier guestId = new Identifier(incomingMessage.ReadString());
                        if (!m_guestConnections.Contains(sender))
                        {
                            m_guestConnections.Add(sender);
                        }
                        m_logger.LogInfo("Guest " + guestId + " connected from " + sender.RemoteEndPoint + ".");

                        PlayerListUpdate listUpdate = LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.GetCurrentPlayerListUpdater();
                        if (listUpdate != null)
                        {
                            listUpdate.PlayerConnectionEstablish(guestId, true);
                        }
                    }
                    break;

                case MessageType.GUEST_ENDPOINT:
                    {
                        // The guest knows us as its host now: record its public end point and tell
                        // it which other guests to wait for.
                        Identifier guestId = new Identifier(sender.RemoteUniqueIdentifier);
                        m_guestEndPoints[guestId] = incomingMessage.ReadIPEndPoint();
                        sendGuestList(sender, guestId);
                    }
                    break;

                case MessageType.PLAYER_READY:
                    {
                        // Carries no contents; the guest is known by its connection.
                        Identifier guestId = new Identifier(sender.RemoteUniqueIdentifier);
                        string guestIdAsString = JsonSerializer.SerializeToString<Identifier>(guestId);
                        raiseGuestReportedReadyEvent(new IncomingNetworkMessage(guestIdAsString));
                    }
                    break;

                case MessageType.UNHANDLED_SITUATION:
                    m_logger.BufferInfo("Lobby server: " + incomingMessage.ReadString());
                    break;

                default:
                    m_logger.BufferInfo("Received a message with a type the session host doesn't handle: " + messageType + ".");
                    break;
            }
        }

        /// <summary>
        /// GUEST_LIST: the number of the other guests, then their end points.
        /// </summary>
        private void sendGuestList(NetConnection guest, Identifier guestId)
        {
            List<IPEndPoint> otherGuests = new List<IPEndPoint>();
            foreach (KeyValuePair<Identifier, IPEndPoint> item in m_guestEndPoints)
            {
                if (item.Key != guestId)
                {
                    otherGuests.Add(item.Value);
                }
            }

            NetOutgoingMessage message = m_peer.CreateMessage();
            message.Write((byte)MessageType.GUEST_LIST);
            message.Write(otherGuests.Count);
            foreach (IPEndPoint endPoint in otherGuests)
            {
                message.Write(endPoint);
            }
            m_peer.SendMessage(message, guest, NetDeliveryMethod.ReliableOrdered);
        }

        /// <summary>
        /// Sends a message to the lobby server.
        /// </summary>
        public override void SendMessage(OutgoingNetworkMessage message)
        {
            if (ServerConnection != null)
            {
                m_peer.SendMessage(serializeMessage(message), ServerConnection, NetDeliveryMethod.ReliableOrdered);
            }
            else
            {
                m_logger.BufferDebug("Cannot send a message to the lobby server, there is no connection to it.");
            }
        }

        /// <summary>
        /// Sends a message straight to every guest connected to this peer.
        /// </summary>
        public void SendMessageToGuests(OutgoingNetworkMessage message)
        {
            if (m_guestConnections.Count > 0)
            {
                m_peer.SendMessage(serializeMessage(message), m_guestConnections, NetDeliveryMethod.ReliableOrdered, 0);
            }
        }
    }
}
