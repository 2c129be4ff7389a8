/*
 * Runs the host side of a LAN session over a Lidgren NetPeer that listens on port 14242 and
 * accepts incoming connections. MaintainConnection must be called repeatedly to drain the peer's
 * incoming queue. It approves connections, records guests by their remote unique identifier, and
 * turns custom data messages into joined, left and ready events. It also records discovery
 * requesters by endpoint text so that RespondToDiscoveryRequest can answer each one later. The
 * send methods deliver reliably and in order to every connection, one guest, or every guest but
 * one. SendGuestListToAllGuests and IntroduceGuests hand guests each other's endpoints.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Lidgren.Network;
using ServiceStack.Text;



namespace Interplanetary.Internal
{
    public class LANHostConnection : HostConnection
    {
        public LANHostConnection()
        {
            // Lidgren only pairs peers whose application identifier matches, so guests must build
            // their configuration with this same string or discovery and connection will fail.
            NetPeerConfiguration peerConfigurations = new NetPeerConfiguration("norderio_interplanetary");
            // With approval enabled, an incoming connection waits until MaintainConnection calls
            // Approve on it.
            peerConfigurations.EnableMessageType(NetIncomingMessageType.ConnectionApproval);
            peerConfigurations.EnableMessageType(NetIncomingMessageType.ConnectionLatencyUpdated);
            peerConfigurations.EnableMessageType(NetIncomingMessageType.Data);
            peerConfigurations.EnableMessageType(NetIncomingMessageType.DebugMessage);
            peerConfigurations.EnableMessageType(NetIncomingMessageType.DiscoveryRequest);
            peerConfigurations.EnableMessageType(NetIncomingMessageType.Error);
            peerConfigurations.EnableMessageType(NetIncomingMessageType.ErrorMessage);
            peerConfigurations.EnableMessageType(NetIncomingMessageType.StatusChanged);
            peerConfigurations.EnableMessageType(NetIncomingMessageType.VerboseDebugMessage);
            peerConfigurations.EnableMessageType(NetIncomingMessageType.WarningMessage);
            // The host answers discovery requests but never discovers others, so responses and
            // unconnected data are switched off and never reach the read loop.
            peerConfigurations.DisableMessageType(NetIncomingMessageType.DiscoveryResponse);
            peerConfigurations.DisableMessageType(NetIncomingMessageType.NatIntroductionSuccess);
            peerConfigurations.DisableMessageType(NetIncomingMessageType.UnconnectedData);


            peerConfigurations.AcceptIncomingConnections = true;
            // A fixed port, which the guest lobby also uses when it reconnects to a promoted host,
            // so changing it here alone would break host hand-over.
            peerConfigurations.Port = 14242;
            m_peer = new NetPeer(peerConfigurations);


            // Guest connections keyed by the Lidgren remote unique identifier, filled on approval
            // and emptied on disconnect or Shutdown.
            m_guestConnectionDictionary = new Dictionary<Identifier, NetConnection>();
            // Discovery requesters keyed by their endpoint text, each kept only until
            // RespondToDiscoveryRequest answers it.
            m_awareEndPoints = new Dictionary<Identifier, IPEndPoint>();


            m_logger = new Log("host_LAN_lobby_connection");
        }



        /// <summary>
        /// Private delegate behind InquiredServerStatus; the explicit add and remove accessors
        /// combine handlers into it.
        /// </summary>
        private event UnconnectedDataHandler OnDiscoveryRequest;

        /// <summary>
        /// Event occurs when the host has received a discovery request.
        /// The argument is the ID recorded for the peer that sent the request.
        /// </summary>
        public event UnconnectedDataHandler InquiredServerStatus
        {
            add
            {
                OnDiscoveryRequest = (UnconnectedDataHandler)Delegate.Combine(OnDiscoveryRequest, value);
            }
            remove
            {
                OnDiscoveryRequest = (UnconnectedDataHandler)Delegate.Remove(OnDiscoveryRequest, value);
            }
        }



        /// <summary>
        /// A unique ID that identifies this peer object.
        /// </summary>
        public long ID
        {
            get
            {
                // UniqueIdentifier is only meaningful once the peer has started, so 0 is returned
                // before that.
                if (m_peer.Status != NetPeerStatus.NotRunning)
                {
                    return m_peer.UniqueIdentifier;
                }
                else
                {
                    return 0;
                }
            }
        }



        #region Status Maintenance

        /// <summary>
        /// Close the session.
        /// </summary>
        public override void Shutdown(string disconnectMessage)
        {
            // Base shutdown runs first, then both lookup tables are emptied so a later session
            // starts with no stale guests or requesters.
            base.Shutdown(disconnectMessage);


            m_awareEndPoints.Clear();
            m_guestConnectionDictionary.Clear();
        }
        /// <summary>
        /// Update the state of the connection.
        /// </summary>
        public override void MaintainConnection()
        {
            NetIncomingMessage message;
            // Drains every queued message in one call; ReadMessage returns null once the queue is
            // empty.
            while ((message = m_peer.ReadMessage()) != null)
            {
                switch (message.MessageType)
                {
                    case NetIncomingMessageType.VerboseDebugMessage:
                    case NetIncomingMessageType.DebugMessage:
                        break;

                    case NetIncomingMessageType.WarningMessage:
                    case NetIncomingMessageType.ErrorMessage:
                        m_logger.BufferWarning("Lidgren message: " + message.ReadString());
                        break;

                    case NetIncomingMessageType.ConnectionApproval:
                        {
                            // Every connection request is approved unconditionally; the ID check
                            // below only decides whether it is recorded.
                            message.SenderConnection.Approve();

                            Identifier playerId = new Identifier(message.SenderConnection.RemoteUniqueIdentifier);
                            // A repeated approval for an ID that is already recorded stays
                            // connected but is neither added again nor removed, and only a debug
                            // line is logged.
                            if (!m_guestConnectionDictionary.ContainsKey(playerId))
                            {
                                m_guestConnections.Add(message.SenderConnection);
                                m_guestConnectionDictionary.Add(playerId, message.SenderConnection);
                            }
                            else
                            {
                                m_logger.BufferDebug("Received a connection approval from a player whose ID is already in the collection of guest connections.");
                            }
                        }
                        break;
                    case NetIncomingMessageType.ConnectionLatencyUpdated:
                        break;
                    case NetIncomingMessageType.Data:
                        {
                            try
                            {
                                // The first byte of a custom data message selects its kind; the
                                // rest of the message is handed to IncomingNetworkMessage.
                                MessageType contentType = (MessageType)message.ReadByte();
                                switch (contentType)
                                {
                                    case MessageType.JOIN_SESSION:
                                        {
                                            Identifier newPlayerId = new Identifier(message.SenderConnection.RemoteUniqueIdentifier);
                                            IncomingNetworkMessage playerData = new IncomingNetworkMessage(message);
                                            // The join event carries a JSON object with two
                                            // entries: joined_player holds the guest's own
                                            // payload, and joined_id holds the JSON of the ID
                                            // taken from the sending connection. Subscribers
                                            // therefore get the host-side ID even though the guest
                                            // did not send it.
                                            Dictionary<string, string> notification = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                                            string playerIdAsString = JsonSerializer.SerializeToString<Identifier>(newPlayerId);
                                            notification.Add("joined_player", playerData.Contents);
                                            notification.Add("joined_id", playerIdAsString);
                                            string notificationContents = JsonSerializer.SerializeToString<Dictionary<string, string>>(notification);
                                            IncomingNetworkMessage notificationMessage = new IncomingNetworkMessage(notificationContents);
                                            raisePlayerJoinedEvent(notificationMessage);
                                        }
                                        break;
                                    case MessageType.LEAVE_SESSION:
                                        {
                                            raisePlayerLeftEvent(new IncomingNetworkMessage(message));
                                        }
                                        break;
                                    case MessageType.PLAYER_READY:
                                        {
                                            raiseGuestReportedReadyEvent(new IncomingNetworkMessage(message));
                                        }
                                        break;

                                    default:
                                        break;
                                }
                            }
                            catch (NetException e)
                            {
                                // There was an error while reading the contents of the inbound message, because the contents were not formatted correctly.
                                m_logger.BufferWarning("Received a custom data message that didn't have expected contents. Message was received from " + message.SenderEndPoint.ToString(), e);
                            }
                        }
                        break;
                    case NetIncomingMessageType.DiscoveryRequest:
                        {
                            // Requesters have no connection yet, so their endpoint text serves as
                            // the ID. A second request from the same address and port before it
                            // has been answered hits the else branch.
                            Identifier guestPlayerId = new Identifier(message.SenderEndPoint.ToString());


                            if (!m_awareEndPoints.ContainsKey(guestPlayerId))
                            {
                                m_awareEndPoints.Add(guestPlayerId, message.SenderEndPoint);
                            }
                            else
                            {
                                m_logger.BufferDebug("Received a discovery request from a peer whose previous discovery request appears to still be unhandled. This shouldn't happen, something's wrong.");
                            }



                            if (OnDiscoveryRequest != null)
                            {
                                // Subscribers are expected to reply through
                                // RespondToDiscoveryRequest with this same ID.
                                OnDiscoveryRequest(guestPlayerId);
                            }
                        }
                        break;
                    case NetIncomingMessageType.StatusChanged:
                        try
                        {
                            // Lidgren writes the new status byte first and the reason string
                            // second, so they must be read in this order.
                            NetConnectionStatus connectionStatus = (NetConnectionStatus)message.ReadByte();
                            string statusChangeReason = message.ReadString();

                            if (connectionStatus == NetConnectionStatus.Disconnected)
                            {
                                // Removing an ID that was never recorded simply returns false, so
                                // the disconnected event is still raised for it.
                                Identifier playerId = new Identifier(message.SenderConnection.RemoteUniqueIdentifier);
                                m_guestConnections.Remove(message.SenderConnection);
                                m_guestConnectionDictionary.Remove(playerId);

                                raiseGuestDisconnectedEvent(playerId);
                            }
                        }
                        catch (NetException e)
                        {
                            m_logger.BufferWarning("Received a status change message that didn't have expected contents.", e);
                        }
                        break;

                    case NetIncomingMessageType.Error:
                        {
                            m_logger.BufferDebug("Received a corrupted network message. This should never happen, something might be wrong.");
                        }
                        break;

                    default:
                        break;
                }



                // Each message goes back to Lidgren's pool only after it has been fully handled;
                // reading it after this point is not allowed.
                m_peer.Recycle(message);
            }
        }
        /// <summary>
        /// Helper for sending messages to users.
        /// </summary>
        public override void SendMessage(OutgoingNetworkMessage message)
        {
            // Broadcast to every peer connection on channel 0; with no connections nothing is
            // serialized or sent.
            if (m_peer.ConnectionsCount > 0)
            {
                NetOutgoingMessage messageInBytes = serializeMessage(message);
                m_peer.SendMessage(messageInBytes, m_peer.Connections, NetDeliveryMethod.ReliableOrdered, 0);
            }
        }
        public void SendMessage(OutgoingNetworkMessage message, Identifier guestPlayerId)
        {
            NetConnection connection = null;
            // Targeted send; an unknown ID is logged and nothing is sent.
            if (m_guestConnectionDictionary.TryGetValue(guestPlayerId, out connection))
            {
                sendMessage(message, connection);
            }
            else
            {
                m_logger.LogDebug("Sending a network message failed, tried to send to guest player whose matching connection was not found from collection. ID we tried to sent to was " + guestPlayerId + ".");
            }
        }
        public void SendMessageExcludingOneClient(OutgoingNetworkMessage message, Identifier excludedPlayerId)
        {
            // Sends a separate copy to each recorded guest, skipping only the one whose ID matches
            // excludedPlayerId.
            foreach (KeyValuePair<Identifier, NetConnection> connectionItem in m_guestConnectionDictionary)
            {
                Identifier playerId = connectionItem.Key;
                if (playerId != excludedPlayerId)
                {
                    NetConnection connection = connectionItem.Value;

                    sendMessage(message, connection);
                }
            }
        }
        private void sendMessage(OutgoingNetworkMessage message, NetConnection recipient)
        {
            NetOutgoingMessage messageInBytes = serializeMessage(message);
            m_peer.SendMessage(messageInBytes, recipient, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Send a message to a guest player that requested to know whether there is a session on this connection.
        /// </summary>
        /// <param name="discoveryResponse">The message to send.</param>
        /// <param name="recipientId">The ID of the player that requested to know about the session.</param>
        /// <param name="hostPlayerId">The ID of player that hosts the session.</param>
        public void RespondToDiscoveryRequest(OutgoingNetworkMessage discoveryResponse, Identifier recipientId, Identifier hostPlayerId)
        {
            IPEndPoint recipientEndPoint = null;
            // The requester's endpoint is removed after the reply, so each request is answered
            // once, and a new request from the same endpoint is accepted again afterwards.
            if (m_awareEndPoints.TryGetValue(recipientId, out recipientEndPoint))
            {
                // The host player's ID text is written as a header ahead of the message body, so
                // discovering guests read the host ID first.
                NetOutgoingMessage messageInBytes = serializeMessage(discoveryResponse, hostPlayerId.ToString());
                m_peer.SendDiscoveryResponse(messageInBytes, recipientEndPoint);
                m_awareEndPoints.Remove(recipientId);
            }
            else
            {
                m_logger.BufferDebug("Tried to respond to a discovery request using an ID that wasn't found in the collection of recorded requester IDs.");
            }
        }
        private NetOutgoingMessage serializeMessage(OutgoingNetworkMessage message, string messageHeader)
        {
            // The buffer is pre-sized from the contents so the write does not need to grow it.
            int messageSize = calculateMaxMessageSize(message.Contents);
            NetOutgoingMessage messageInBytes = m_peer.CreateMessage(messageSize);
            // Header first, then the message's own serialization; readers depend on this order.
            messageInBytes.Write(messageHeader);
            message.Serialize(messageInBytes);
            return messageInBytes;
        }



        /// <summary>
        /// Get the IP end point for a guest player from the collection of known guests' IP end points.
        /// </summary>
        public IPEndPoint GetEndPointForGuest(Identifier guestPlayerId)
        {
            // Starts from a placeholder with IPAddress.None. If no guest matches, this placeholder
            // is returned after a warning, so callers must check the address before using it.
            IPEndPoint endPoint = new IPEndPoint(IPAddress.None, 14242);


            foreach (KeyValuePair<Identifier, NetConnection> item in m_guestConnectionDictionary)
            {
                Identifier id = item.Key;
                NetConnection con = item.Value;


                if (id == guestPlayerId)
                {
                    endPoint = con.RemoteEndPoint;
                    break;
                }
            }


            if (IPAddress.None == endPoint.Address)
            {
                m_logger.BufferWarning("Tried to get the IP address with a player ID that didn't match an ID of any of the guest players stored in the collection of connections to guest players. ID IP was requested for: " + guestPlayerId.ToString() + ".");
            }


            return endPoint;
        }
        /// <summary>
        /// Send every guest player of the session a list of the end points of the session's other guests.
        /// </summary>
        public void SendGuestListToAllGuests(List<MultiplayerPlayer> guests)
        {
            // Only the session's guests are listed: a LAN list that found this host is connected
            // too, but holds no player. The nested loops walk this copy.
            List<NetConnection> connectionList = new List<NetConnection>();
            // Keeps only connections whose ID belongs to a player in guests.
            foreach (KeyValuePair<Identifier, NetConnection> item in m_guestConnectionDictionary)
            {
                if (guests.Exists(_guest => _guest.PlayerId == item.Key))
                {
                    connectionList.Add(item.Value);
                }
            }
            foreach (NetConnection guest in connectionList)
            {
                NetOutgoingMessage message = m_peer.CreateMessage();
                message.Write((byte)MessageType.GUEST_LIST);
                // Each guest is told how many others follow. For three guests A, B and C, A gets 2
                // followed by the endpoints of B and C.
                message.Write(connectionList.Count - 1);
                foreach (NetConnection otherGuest in connectionList)
                {
                    // Endpoints are compared by value, so only the recipient itself is left out of
                    // its own list.
                    if (!otherGuest.RemoteEndPoint.Equals(guest.RemoteEndPoint))
                    {
                        message.Write(otherGuest.RemoteEndPoint);
                    }
                }


                m_logger.LogInfo("Sending a list of other guests to guest player at " + guest.RemoteEndPoint + ".");
                m_peer.SendMessage(message, guest, NetDeliveryMethod.ReliableOrdered);
            }
        }
        public void IntroduceGuests(Identifier connecteeGuestId, Identifier connectingGuestId)
        {
            NetConnection connecteeConnection = null;
            // Only the connecting guest is sent a message, and it carries the connectee's
            // endpoint. If either ID is unknown, nothing is sent and nothing is logged.
            if (m_guestConnectionDictionary.TryGetValue(connecteeGuestId, out connecteeConnection))
            {
                IPEndPoint connecteeEndPoint = connecteeConnection.RemoteEndPoint;
                NetConnection connectingConnection = null;
                if (m_guestConnectionDictionary.TryGetValue(connectingGuestId, out connectingConnection))
                {
                    NetOutgoingMessage message = m_peer.CreateMessage();
                    message.Write((byte)MessageType.CONNECTION_INSTRUCTIONS);
                    message.Write(connecteeEndPoint);
                    m_logger.LogInfo("Introducing the guest at " + connecteeEndPoint + " to the guest at " + connectingConnection.RemoteEndPoint + ".");
                    m_peer.SendMessage(message, connectingConnection, NetDeliveryMethod.ReliableOrdered);
                }
            }
        }



        /// <summary>
        /// Maps guest ID to connection; the send, lookup and introduction methods all rely on it.
        /// </summary>
        private Dictionary<Identifier, NetConnection> m_guestConnectionDictionary;
        private Dictionary<Identifier, IPEndPoint> m_awareEndPoints;

        /// <summary>
        /// Used for logging.
        /// </summary>
        private Log m_logger;

        #endregion
    }
}
