/*
 * Runs the guest side of an online lobby session over one Lidgren peer shared with the main lobby
 * connection: the connection to the lobby server plus direct peer connections to the host and the
 * other guests. MaintainConnection drains incoming messages, treats connections whose endpoint was
 * first seen through discovery or NAT introduction as player peers, and treats any other newly
 * connected endpoint as the lobby server. The server sends the host's endpoints and identity, the
 * guest list and NAT introduction hints, which fill the endpoint lists and dictionaries below.
 * Once the host's PLAYER_ID has set m_hostConnection and every listed guest has sent its own, a
 * PLAYER_READY message goes to the host.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Lidgren.Network;
using UnityEngine;

namespace Interplanetary.Internal
{
    public class OnlineGuestConnection : GuestLobbyConnection
    {
        /// <summary>
        /// Endpoints added on a discovery request or a NAT introduction success; membership marks a
        /// connection as a player peer rather than the lobby server.
        /// </summary>
        private List<IPEndPoint> m_requestedConnections;
        /// <summary>
        /// Guest endpoints from GUEST_LIST; its count is compared with m_guestConnections to decide
        /// readiness, and it is cleared once ready is reported.
        /// </summary>
        private List<IPEndPoint> m_confirmedGuestEndPoints;
        /// <summary>
        /// Peer endpoints that were connected to or approved but have not yet sent PLAYER_ID;
        /// GUEST_LIST rediscovers only these.
        /// </summary>
        private List<IPEndPoint> m_guestEndPointsAwaitingApproval;
        /// <summary>
        /// Count of NAT reconnect attempts per target external endpoint, starting at 0.
        /// </summary>
        private Dictionary<IPEndPoint, int> m_ReconnectDiary;
        /// <summary>
        /// External endpoint to identifier from NAT introduction messages; the first mapping for an
        /// endpoint is kept.
        /// </summary>
        private Dictionary<IPEndPoint, Identifier> m_playerEndPointDictionary;
        /// <summary>
        /// Whether a PLAYER_ID has arrived from each identifier; a false value lets
        /// NAT_INTRODUCTION_ATTEMPT_CLIENT retry.
        /// </summary>
        private Dictionary<Identifier, bool> m_playerConnections;
        /// <summary>
        /// Both host endpoints are read from HOST_ENDPOINT and are null until it arrives.
        /// </summary>
        private EndPoint m_hostInternalEndPoint;
        private EndPoint m_hostExternalEndPoint;
        private Identifier m_hostIdentifier;
        /// <summary>
        /// Fetched from the player list on the first Connected peer status.
        /// </summary>
        private Identifier m_myIdentifier;
        /// <summary>
        /// FIFO queue drained one message at a time by AsyncMessageSend.
        /// </summary>
        private List<OutgoingNetworkMessage> m_syncOutgoingMessages;
        /// <summary>
        /// Retries are allowed while the counter is at most this value, so with 10 a single target
        /// gets up to 11 requests (counters 1 to 11).
        /// </summary>
        private int m_maxReconnects;

        private NetConnection ServerConnection { get; set; }
        public bool manualDisconnect { get; set; }

        // Web lobby specific members
        private Log m_logger;

        /// <summary>
        /// Reuses the main lobby's peer, server connection and public endpoint, so messages keep
        /// flowing on the same socket, then maps the current Lidgren status onto ConnectionStatus;
        /// with no server connection the base status is not set here.
        /// </summary>
        public OnlineGuestConnection(OnlineLobbyConnection mainLobbyConnection)
        {
            m_peer = mainLobbyConnection.Peer;
            ServerConnection = mainLobbyConnection.ServerConnection;
            m_ownPublicEndPoint = mainLobbyConnection.OwnPublicEndPoint;
            m_myIdentifier = new Identifier();

            // Lists
            m_requestedConnections = new List<IPEndPoint>();
            m_confirmedGuestEndPoints = new List<IPEndPoint>();
            m_guestEndPointsAwaitingApproval = new List<IPEndPoint>();

            // Dictionaries
            m_ReconnectDiary = new Dictionary<IPEndPoint, int>();
            m_playerEndPointDictionary = new Dictionary<IPEndPoint, Identifier>();
            m_playerConnections = new Dictionary<Identifier, bool>();

            m_syncOutgoingMessages = new List<OutgoingNetworkMessage>();

            manualDisconnect = false;
            m_maxReconnects = 10;
            m_logger = new Log("online_guest_connection");

            if (ServerConnection != null)
            {
                switch (ServerConnection.Status)
                {
                    case NetConnectionStatus.Disconnected:
                        {
                            base.Status = ConnectionStatus.DISCONNECTED;
                            break;
                        }

                    // A connection that is still disconnecting is already reported as
                    // DISCONNECTED.
                    case NetConnectionStatus.Disconnecting:
                        {
                            base.Status = ConnectionStatus.DISCONNECTED;
                            break;
                        }

                    case NetConnectionStatus.Connected:
                        {
                            base.Status = ConnectionStatus.CONNECTED;
                            break;
                        }

                    case NetConnectionStatus.None:
                        {
                            base.Status = ConnectionStatus.OFF;
                            break;
                        }
                    // Any other Lidgren state, such as a handshake in progress, is reported as OFF
                    // like None.
                    default:
                        {
                            base.Status = ConnectionStatus.OFF;
                            break;
                        }
                }
            }
        }

        public HostConnection ConnectionConvertedToHost
        {
            // Each read builds a new host connection on the same peer and server connection, so
            // callers should keep the result rather than read it repeatedly.
            get { return new OnlineHostConnection(m_peer, ServerConnection); }
        }


        /// <summary>
        /// Receives incoming messages and shifts them to the right event handling method.
        /// </summary>
        public override void MaintainConnection()
        {
            // Reads until the peer queue is empty, so one call handles every message received
            // since the last call.
            NetIncomingMessage _incoming;

            while ((_incoming = m_peer.ReadMessage())!= null)
            {
                switch (_incoming.MessageType)
                {
                    case NetIncomingMessageType.VerboseDebugMessage:
                    case NetIncomingMessageType.DebugMessage:
                        break;

                    case NetIncomingMessageType.WarningMessage:
                    case NetIncomingMessageType.ErrorMessage:
                        //Forward warnings and error messages to the log.
                        m_logger.BufferWarning("Lidgren message: " + _incoming.ReadString());
                        break;

                    case NetIncomingMessageType.DiscoveryRequest:
                        //Someone sent us a discovery request.
                        //Respond with the host's public endpoint.
                        NetOutgoingMessage _hostPEPLocalMSG = m_peer.CreateMessage();
                        // The reply carries the requester's endpoint as this peer sees it, and the
                        // requester is remembered so its later approval and Connected status count
                        // as a player peer.
                        _hostPEPLocalMSG.Write(_incoming.SenderEndPoint);
                        m_peer.SendDiscoveryResponse(_hostPEPLocalMSG, _incoming.SenderEndPoint);

                        m_requestedConnections.Add(_incoming.SenderEndPoint);
                        break;

                    // The sender is connected to in every case; only previously requested
                    // endpoints are also queued to await PLAYER_ID, without duplicates.
                    case NetIncomingMessageType.DiscoveryResponse:
                        //A client has responded to our discovery request.
                        if (m_requestedConnections.Contains(_incoming.SenderEndPoint))
                        {
                            m_peer.Connect(_incoming.SenderEndPoint);
                            if (!m_guestEndPointsAwaitingApproval.Contains(_incoming.SenderEndPoint))
                            {
                                m_guestEndPointsAwaitingApproval.Add(_incoming.SenderEndPoint);
                            }
                        }
                        m_peer.Connect(_incoming.SenderEndPoint);
                        break;

                    case NetIncomingMessageType.ConnectionApproval:
                        //Connection approval requests only come as a result of a client connecting.
                        if (m_requestedConnections.Contains(_incoming.SenderEndPoint))
                        {
                            _incoming.SenderConnection.Approve();
                            if (!m_guestEndPointsAwaitingApproval.Contains(_incoming.SenderEndPoint))
                            {
                                m_guestEndPointsAwaitingApproval.Add(_incoming.SenderEndPoint);
                            }
                        }

                        break;

                    case NetIncomingMessageType.NatIntroductionSuccess:
                        // After a successful NAT punch, the peer is discovered directly and
                        // recorded as requested, so its discovery response and connection are
                        // treated as a player peer.
                        m_peer.DiscoverKnownPeer(_incoming.SenderEndPoint);
                        m_requestedConnections.Add(_incoming.SenderEndPoint);
                        break;

                    case NetIncomingMessageType.StatusChanged:
                        //Changes in connection status.

                        NetConnectionStatus test = (NetConnectionStatus)_incoming.ReadByte();
                        switch (test)
                        {
                            case NetConnectionStatus.None:
                                {
                                    base.Status = ConnectionStatus.OFF;
                                    break;
                                }
                            case NetConnectionStatus.InitiatedConnect:
                                {
                                    break;
                                }
                            case NetConnectionStatus.ReceivedInitiation:
                                {
                                    break;
                                }
                            case NetConnectionStatus.RespondedAwaitingApproval:
                                {
                                    break;
                                }
                            case NetConnectionStatus.RespondedConnect:
                                {
                                    break;
                                }
                            case NetConnectionStatus.Connected:
                                {
                                    // A requested endpoint means a player peer, which gets this
                                    // guest's identifier; any other endpoint is taken to be the
                                    // lobby server and replaces ServerConnection.
                                    base.Status = ConnectionStatus.CONNECTED;

                                    // Check if peer to peer connection is established
                                   IPEndPoint _matchedGuest =
                                        m_requestedConnections.Find(_endPoint =>
                                                                    _endPoint.Equals(_incoming.SenderConnection.RemoteEndPoint));

                                    if (_matchedGuest != null)
                                    {

                                        // The identifier is taken from the player list only while
                                        // it still compares equal to a fresh default Identifier,
                                        // so it is looked up once.
                                        if (m_myIdentifier == new Identifier()) m_myIdentifier = GetMyIdentifier();
                                        Debug.Log("Connected to other player, sending my Identifier: " + m_myIdentifier);

                                        NetOutgoingMessage _myIdentifierMSG = m_peer.CreateMessage();
                                        _myIdentifierMSG.Write((byte)MessageType.PLAYER_ID);
                                        _myIdentifierMSG.Write(m_myIdentifier.ToString());
                                        m_peer.SendMessage(_myIdentifierMSG, _incoming.SenderConnection, NetDeliveryMethod.ReliableOrdered);
                                    }
                                    else
                                    {
                                        ServerConnection = _incoming.SenderConnection;
                                    }
                                    break;
                                }
                            case NetConnectionStatus.Disconnecting:
                                {
                                    base.Status = ConnectionStatus.DISCONNECTED;
                                    break;
                                }
                            case NetConnectionStatus.Disconnected:
                                {
                                    // The disconnect reason string follows the status byte; a
                                    // server drop is reported as a time-out unless
                                    // DisconnectFromLobby set manualDisconnect first.
                                    base.Status = ConnectionStatus.DISCONNECTED;
                                    string test2 = _incoming.ReadString();
                                    if (_incoming.SenderConnection == ServerConnection && !manualDisconnect)
                                    {
                                        LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.ServerConnectionTimedOut();
                                    }
                                  
                                    break;
                                }
                        }
                        break;

                    case NetIncomingMessageType.ConnectionLatencyUpdated:
                        //Latency information for a connection.
                        break;

                    case NetIncomingMessageType.Data:
                        //The reason we are all here.
                        //The packet containing the latest information about our game.
                        MessageType incomingMessageType = (MessageType)_incoming.ReadByte();
                        switch (incomingMessageType)
                        {
                            case MessageType.CHAT_MESSAGE:
                                raiseChatMessageReceived(new IncomingNetworkMessage(_incoming));
                                break;

                            case MessageType.PLAYER_JOINED:
                                raisePlayerJoinedEvent(new IncomingNetworkMessage(_incoming));
                                break;

                            case MessageType.PLAYER_LEFT:
                                raisePlayerLeftEvent(new IncomingNetworkMessage(_incoming));
                                break;

                            case MessageType.SESSION_UPDATE:
                                raiseSessionUpdateEvent(new IncomingNetworkMessage(_incoming));
                                break;

                            case MessageType.PROMOTE_TO_HOST:
                                raisePromotionToHostEvent(new IncomingNetworkMessage(_incoming));
                                break;

                            // Marks the sender connected in the player list and in
                            // m_playerConnections, which stops further NAT retries for that
                            // identifier.
                            case MessageType.PLAYER_ID:
                                // A connection is established. As identifier comes from a guest player (=connecting to a guest).
                                Identifier _guestIdentifier = new Identifier(_incoming.ReadString());
                                Debug.Log("Connected players identifier: " + _guestIdentifier);
                                markPlayerlistColorToInterface(_guestIdentifier, true);

                                m_playerConnections[_guestIdentifier] = true;
                                // This match relies on HOST_ENDPOINT having set m_hostIdentifier
                                // earlier; a matching sender becomes m_hostConnection, which
                                // sendReadyMessageToHost needs.
                                if (m_hostIdentifier.Equals(_guestIdentifier))
                                {
                                    m_hostConnection = _incoming.SenderConnection;

                                    // Send my public endpoint to the newly connected host
                                    NetOutgoingMessage _identifierMSG = m_peer.CreateMessage();
                                    _identifierMSG.Write((byte)MessageType.GUEST_ENDPOINT);
                                    _identifierMSG.Write(m_ownPublicEndPoint);
                                    m_peer.SendMessage(_identifierMSG, m_hostConnection, NetDeliveryMethod.ReliableOrdered);
                                }
                                else
                                {
                                    m_guestConnections.Add(_incoming.SenderConnection);
                                    m_guestEndPointsAwaitingApproval.Remove(_incoming.SenderEndPoint);

                                    // Check if this player finished to establish connections
                                    if (m_guestConnections.Count == m_confirmedGuestEndPoints.Count)
                                    {
                                        m_confirmedGuestEndPoints.Clear();
                                        sendReadyMessageToHost();
                                    }
                                }
                                break;

                            case MessageType.SOLAR_SYSTEM_SETTINGS:
                                // Disconnecting first sets manualDisconnect, so the later
                                // Disconnected status from the server is not reported as a
                                // time-out.
                                DisconnectFromLobby("Game is starting, no need for the lobby server anymore.");
                                raiseSolarSystemSettingsReceivedEvent(new IncomingNetworkMessage(_incoming));
                                break;

                            case MessageType.HOST_ENDPOINT:
                                // Fields are read in order, so a truncated message keeps whatever
                                // was assigned before the NetException, which is logged rather
                                // than thrown.
                                try
                                {
                                    m_hostInternalEndPoint = _incoming.ReadIPEndPoint();
                                    m_hostExternalEndPoint = _incoming.ReadIPEndPoint();
                                    m_hostIdentifier = new Identifier(_incoming.ReadString());
                                }
                                catch (NetException _ne)
                                {
                                    m_logger.BufferWarning("Received a network message of type " + incomingMessageType +
                                                           " that did not have expected contents.", _ne);
                                }
                                break;

                            case MessageType.GUEST_LIST:
                                try
                                {
                                    // An Int32 count followed by that many endpoints; endpoints
                                    // are appended to m_confirmedGuestEndPoints, and only those
                                    // already awaiting PLAYER_ID are discovered again.
                                    int _numberOfGuests = _incoming.ReadInt32();
                                    for (int i = 0; i < _numberOfGuests; i++)
                                    {
                                        IPEndPoint _endPoint = _incoming.ReadIPEndPoint();

                                        m_confirmedGuestEndPoints.Add(_endPoint);

                                        // Try establish a connection if possible
                                        if (m_guestEndPointsAwaitingApproval.Contains(_endPoint))
                                        {
                                            m_peer.DiscoverKnownPeer(_endPoint);
                                        }
                                    }

                                    // No other guests, can move on
                                    if (_numberOfGuests == 0)
                                    {
                                        // connected to all other players (basically nothing),
                                        // it sounds stupid to send this message to the host twice,
                                        // but imagine that it was sent the first time but lost and the host waits for that,
                                        // it is then resend after guest online list is updated
                                        m_logger.LogInfo("We are the only guest player, reporting as ready");
                                        sendReadyMessageToHost();
                                    }                                    
                                    // Were all guests already contacted?
                                    else if (m_guestConnections.Count == m_confirmedGuestEndPoints.Count)
                                    {
                                        m_confirmedGuestEndPoints.Clear();
                                        sendReadyMessageToHost();
                                    }
                                }
                                catch (NetException _ne)
                                {
                                    m_logger.BufferWarning("Received a network message of type " + incomingMessageType +
                                                           " that did not have expected contents.", _ne);
                                }
                                break;

                            case MessageType.NAT_INTRODUCTION_ATTEMPT_HOST:
                                // All four fields are read to consume the message in order; only
                                // the external endpoint and the first identifier are stored, and
                                // an endpoint seen before keeps its first identifier.
                                IPEndPoint ownInternalEndPoint = _incoming.ReadIPEndPoint();
                                IPEndPoint ownExternalEndPoint = _incoming.ReadIPEndPoint();
                                Identifier testID = new Identifier(_incoming.ReadString());
                                Identifier remoteID = new Identifier(_incoming.ReadString());
                                if (!m_playerEndPointDictionary.ContainsKey(ownExternalEndPoint))
                                {
                                    m_playerEndPointDictionary.Add(ownExternalEndPoint, testID);
                                }
                                break;
                            case MessageType.NAT_INTRODUCTION_ATTEMPT_CLIENT:
                                // Records the target's identifier, a zero retry counter and a
                                // not-connected flag on first sight, then asks the server for a
                                // new NAT introduction while the target has not sent PLAYER_ID and
                                // the retry limit allows.
                                IPEndPoint remoteInternalEndPoint = _incoming.ReadIPEndPoint();
                                IPEndPoint tartgetExternalEndPoint = _incoming.ReadIPEndPoint();
                                Identifier outID = new Identifier(_incoming.ReadString());
                                Identifier ownIdentifier = new Identifier(_incoming.ReadString());

                                Debug.Log("Host internal IP: " + remoteInternalEndPoint + "; My Idenfier: " + ownIdentifier);
                                if (!m_playerEndPointDictionary.ContainsKey(tartgetExternalEndPoint))
                                {
                                    this.m_playerEndPointDictionary.Add(tartgetExternalEndPoint, outID);
                                }

                                if (!m_ReconnectDiary.ContainsKey(tartgetExternalEndPoint))
                                {
                                    this.m_ReconnectDiary.Add(tartgetExternalEndPoint, 0);
                                }

                                if (!m_playerConnections.ContainsKey(outID))
                                {
                                    this.m_playerConnections.Add(outID, false);
                                }

                                int numberOfReconnects;

                                if (m_playerConnections[outID] == false && m_ReconnectDiary.TryGetValue(tartgetExternalEndPoint, out numberOfReconnects))
                                {
                                    if (numberOfReconnects <= m_maxReconnects)
                                    {
                                        numberOfReconnects++;
                                        this.m_ReconnectDiary[tartgetExternalEndPoint] = numberOfReconnects;

                                        Debug.Log("Reconnect attempt [" + numberOfReconnects + "] to endPoint: [ " + tartgetExternalEndPoint + " ].");

                                        string localPlayerId = outID.ToString();
                                        // The request carries the target's identifier, not this
                                        // player's, and is queued so AsyncMessageSend, passed to
                                        // AsyncWait.Wait with 7.0f, sends it to the server.
                                        var outMessage = new OutgoingNetworkMessage(MessageType.NAT_INTRODUCTION_REQUEST, localPlayerId);

                                        AddAsyncMessageToSend(outMessage);
                                        AsyncWait.Wait(7.0f, AsyncMessageSend);
                                    }
                                    else
                                    {
                                        // Past the limit the player is marked as not connected in
                                        // the list and an error message is shown; the counter
                                        // stays as it is, so later hints for this target land here
                                        // again.
                                        Debug.Log("Maxed out reconnect attempts on: " + tartgetExternalEndPoint);
                                        markPlayerlistColorToInterface(outID, false);
                                        LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.SendMessage("Couldn't establish connection to: ");
                                    }
                                }

                                break;

                            case MessageType.UNHANDLED_SITUATION:
                                string _serverErrorString = _incoming.ReadString();
                                Debug.Log("ServerMSG: [" + _serverErrorString + "]");
                                break;

                            default:
                                m_logger.BufferInfo("Received a message from lobby server with a type we don't care about. Type of the message: " + incomingMessageType + ". Did you add a enw message type and forgot to add it to the receiving switch case?");
                                break;
                        }
                        break;

                    //We received corrupted information.
                    //Throw it away!
                    case NetIncomingMessageType.Error:
                        m_logger.BufferDebug("Received a corrupted network message. This should never happen, something might be wrong.");
                        break;
                }

                //Recycle the NetIncomingMessage to conserve resources.
                m_peer.Recycle(_incoming);
            }
        }

        /// <summary>
        /// True when the endpoint equals either known host endpoint; the null checks keep it false
        /// until HOST_ENDPOINT has arrived.
        /// </summary>
        private bool isHostEndPoint(IPEndPoint endPoint)
        {
            bool _retVal = false;
            if (m_hostInternalEndPoint != null && endPoint.Equals(m_hostInternalEndPoint)) _retVal = true;
            if (m_hostExternalEndPoint != null && endPoint.Equals(m_hostExternalEndPoint)) _retVal = true;
            return _retVal;
        }

        /// <summary>
        /// Does nothing when no player list updater is present.
        /// </summary>
        private void markPlayerlistColorToInterface(Identifier playerId, bool connected)
        {
            if (LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.GetCurrentPlayerListUpdater() != null)
            {
                PlayerListUpdate listUpdate = LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.GetCurrentPlayerListUpdater();
                listUpdate.PlayerConnectionEstablish(playerId, connected);
            }
        }

        /// <summary>
        /// Falls back to a fresh default Identifier when no player list updater exists, so
        /// MaintainConnection may look it up again on the next Connected peer.
        /// </summary>
        private Identifier GetMyIdentifier()
        {
            Identifier _myIdentifier = new Identifier();
            if (LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.GetCurrentPlayerListUpdater() != null)
            {
                PlayerListUpdate listUpdate = LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.GetCurrentPlayerListUpdater();
                _myIdentifier = listUpdate.GetLocalPlayerIdentifier();
            }
            return _myIdentifier;
        }

        /// <summary>
        /// Needs m_hostConnection, which is set only when the host's PLAYER_ID arrives.
        /// </summary>
        private void sendReadyMessageToHost()
        {
            // If we have a message box open, it reports the players to wait for
            LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.SendMessage("Connection to all players established.\nWaiting for Host to start the game.");
            

            // Send a message to the host to let him know that this player is ready
            NetOutgoingMessage _readyMSG = m_peer.CreateMessage();
            _readyMSG.Write((byte)MessageType.PLAYER_READY);
            m_peer.SendMessage(_readyMSG, m_hostConnection, NetDeliveryMethod.ReliableOrdered);
        }

        private void AddAsyncMessageToSend(OutgoingNetworkMessage msg)
        {
            this.m_syncOutgoingMessages.Add(msg);
        }

        /// <summary>
        /// Sends at most the oldest queued message per call and does nothing on an empty queue, so
        /// each scheduled wait sends one request.
        /// </summary>
        private void AsyncMessageSend()
        {
            if(this.m_syncOutgoingMessages.Count > 0)
            {
                SendMessage(m_syncOutgoingMessages[0]);
                this.m_syncOutgoingMessages.Remove(this.m_syncOutgoingMessages[0]);
            }
        }

        /// <summary>
        /// Sends a message to the lobby server.
        /// </summary>
        /// <param name="message">The message that is to be sent.</param>
        public override void SendMessage(OutgoingNetworkMessage message)
        {
            // With no server connection the message is dropped without error.
            NetConnection _sendingConnection = ServerConnection;
            if (_sendingConnection != null)
            {
                var outMessage = serializeMessage(message);
                m_peer.SendMessage(outMessage, _sendingConnection, NetDeliveryMethod.ReliableOrdered);
            }
        }

        /// <summary>
        /// Controlled disconnect from the server.
        /// </summary>
        public void DisconnectFromLobby(string message)
        {
            // Set before disconnecting so the resulting Disconnected status is recognised as
            // intentional and no time-out error is raised.
            this.manualDisconnect = true;
            ServerConnection.Disconnect(message);
        }

        private delegate IPEndPoint WaitUntilConnecting(float secondsToWait, IPEndPoint whereToConnect);
    }
}
