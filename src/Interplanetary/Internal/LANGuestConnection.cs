using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Lidgren.Network;
 
namespace Interplanetary.Internal
{
    /// <summary>
    /// Guest player's connection to the game session. 
    /// Uses Lidgren.Network internally for all network functionality.
    /// </summary>
    /// <remarks>
    /// Thread safety level of this class is unknown due to thread safety information not being specified for the Lidgren.Network library in its implementation.
    /// </remarks>
    public class LANGuestConnection : GuestLobbyConnection
    {
        private List<IPEndPoint> m_confirmedGuestEndPoints = new List<IPEndPoint>();
        //We're supposed to wait for the connection approval before responding to it (so connection won't be established before 
        //we know that we're supposed to connect to anything), so we'll store the end points where we've received connection 
        //requests until we get a confirmation whether connecting there is allowed. At that
        //point we'll either approve the connections from those end points or send an error message
        //to them.
        private List<IPEndPoint> m_guestEndPointsAwaitingApproval = new List<IPEndPoint>();
        private IPEndPoint m_hostEndPoint = null;

        /// <summary>
        /// Used to log various events that happen during session (for debugging)
        /// </summary>
        private Log m_logger;


        /// <summary>
        /// Initialize a new guest connection to a session. Starts the connection attempt automatically as well.
        /// </summary>
        /// <param name="hostEndPoint">Host's local end point that has been received by using some means of LAN peer discovery.</param>
        public LANGuestConnection(IPEndPoint hostEndPoint)
        {
            //Create a peer configuration object with identifier so that only Interplanetary instances will find the guest.
            NetPeerConfiguration peerConfig = new NetPeerConfiguration("norderio_interplanetary");

            //Enable different kinds of network messages.
            peerConfig.EnableMessageType(NetIncomingMessageType.ConnectionApproval);
            peerConfig.EnableMessageType(NetIncomingMessageType.ConnectionLatencyUpdated);
            peerConfig.EnableMessageType(NetIncomingMessageType.Data);
            peerConfig.EnableMessageType(NetIncomingMessageType.WarningMessage);
            peerConfig.EnableMessageType(NetIncomingMessageType.DiscoveryRequest);
            peerConfig.EnableMessageType(NetIncomingMessageType.DiscoveryResponse);
            peerConfig.EnableMessageType(NetIncomingMessageType.Error);
            peerConfig.EnableMessageType(NetIncomingMessageType.VerboseDebugMessage);
            peerConfig.EnableMessageType(NetIncomingMessageType.DebugMessage);
            peerConfig.EnableMessageType(NetIncomingMessageType.StatusChanged);
            peerConfig.EnableMessageType(NetIncomingMessageType.ErrorMessage);

            //Disable unused message types.
            peerConfig.DisableMessageType(NetIncomingMessageType.NatIntroductionSuccess);
            peerConfig.DisableMessageType(NetIncomingMessageType.UnconnectedData);

            //Allow other guests to connect directly to each other when neccessary (in case the host disconnects and we're waiting for a session up date with connection instructions to a new host).
            peerConfig.AcceptIncomingConnections = true;
            
            //Create the peer from the peer configuration object
            m_peer = new NetPeer(peerConfig);

            m_connectionForGameplay = null;

            m_logger = new Log("guest_LAN_connection");

            m_peer.Start();
            Status = ConnectionStatus.DISCONNECTED;//Host is not connected
            m_peer.Connect(hostEndPoint);
            m_hostEndPoint = hostEndPoint;

            Status = ConnectionStatus.OFF;
        }


        /// <summary>
        /// Connection to the host of the session or null if there is no connection to the host.
        /// </summary>
        private NetConnection ConnectionToHost
        {
            get
            {
                NetConnection connection = null;
                if (m_peer.ConnectionsCount > 0)
                {
                    try
                    {
                        connection = m_peer.Connections[0];
                    }
                    catch
                    {
                        connection = null;
                    }
                }
                return connection;
            }
        }

        
        /// <summary>
        /// Checks for new reliable data messages received from the network and raises corresponding events.
        /// </summary>
        /// This processes all message events received through the network connection (or connection attempt) and raises events using the AbstractLobbyConnection's indivual event reporting methods.
        public override void MaintainConnection()
        {
            //Continuously read received messages from the network until the queue is empty.
            NetIncomingMessage incomingMessage;
            while ((incomingMessage = m_peer.ReadMessage()) != null)
            {
                switch (incomingMessage.MessageType)
                {
                    case NetIncomingMessageType.ConnectionApproval:
                        try
                        {
                            MessageType messageType = (MessageType)(incomingMessage.ReadByte());
                            if (messageType == MessageType.GUEST_PLAYER)
                            {
                                //At this point we know that this is a guest player, but we'll only connect to the ones that we've received instructions about from the host player. This is because one might be a guest player but not in our session and we should reject connections from them.
                                if (m_confirmedGuestEndPoints.Contains(incomingMessage.SenderConnection.RemoteEndPoint))
                                {
                                    incomingMessage.SenderConnection.Approve();
                                }
                                else
                                {
                                    //Not responding and storing the request until the host confirms the end point.
                                    m_logger.LogInfo("Received a connection approval from " + incomingMessage.SenderEndPoint + ". No information about a guest player in the same session with such end point registered. Not responding until we get a confirmation from session host that a guest in the session resides in such an endpoint.");
                                    m_guestEndPointsAwaitingApproval.Add(incomingMessage.SenderConnection.RemoteEndPoint);
                                }
                            }
                            else
                            {
                                m_logger.BufferWarning("Received a connection approval from " + incomingMessage.SenderEndPoint + " with message type other than GUEST_PLAYER, assuming an errorneous message, not reacting to the message.");
                            }
                        }
                        catch (NetException e)
                        {
                            m_logger.BufferWarning("Received a connection approval that did not have expected contents.", e);
                        }
                        break;
                    case NetIncomingMessageType.DebugMessage:
                        break;
                    case NetIncomingMessageType.DiscoveryRequest:
                        //The peer is performing a discovery. i.e. trying to detect other peers and connect to them.
                        m_logger.LogInfo("Discovery request received from " + incomingMessage.SenderEndPoint + ", sending a discovery response.");

                        //By sending a response we reveal our presence to the peer and let them know that we are a guest player.
                        OutgoingNetworkMessage response = new OutgoingNetworkMessage(MessageType.GUEST_PLAYER, "This client is a guest player.");
                        NetOutgoingMessage lidgrenResponse = serializeMessage(response);
                        m_peer.SendDiscoveryResponse(lidgrenResponse, incomingMessage.SenderEndPoint);
                        break;
                    case NetIncomingMessageType.DiscoveryResponse:
                        //Received a discovery response, which is an answer to our discovery request. This means that a peer is available and we can establish a connection to it.
                        MessageType responseType = (MessageType)(incomingMessage.ReadByte());
                        if (responseType == MessageType.GUEST_PLAYER)
                        {
                            m_logger.LogInfo("Received a discovery response from a guest player at " + incomingMessage.SenderEndPoint + ", attempting to connect.");

                            //The reply message tells the other guest that we are a guest player as well.
                            OutgoingNetworkMessage reply = new OutgoingNetworkMessage(MessageType.GUEST_PLAYER, "This client is a guest player.");
                            NetOutgoingMessage lidgrenReply = serializeMessage(reply);
                            m_peer.Connect(incomingMessage.SenderEndPoint, lidgrenReply);
                        }
                        else
                        {
                            m_logger.BufferWarning("Received a discovery response from " + incomingMessage.SenderEndPoint + " without expected message type. Assuming errorneous network message and not reacting to it.");
                        }
                        break;
                    case NetIncomingMessageType.VerboseDebugMessage:
                        break;
                    case NetIncomingMessageType.ConnectionLatencyUpdated:
                        break;
                    case NetIncomingMessageType.WarningMessage:
                    case NetIncomingMessageType.ErrorMessage:
                        m_logger.BufferWarning("Lidgren message: " + incomingMessage.ReadString());
                        break;
                    case NetIncomingMessageType.StatusChanged:
                        try
                        {
                            NetConnectionStatus connectionStatus = (NetConnectionStatus)(incomingMessage.ReadByte());

                            switch (connectionStatus)
                            {
                                case NetConnectionStatus.Disconnecting:
                                    //We only care about whether we got disconnected from the host.
                                    if (isHostEndPoint(incomingMessage.SenderEndPoint))
                                    {
                                        m_hostConnection = null;
                                        Status = ConnectionStatus.DISCONNECTED;
                                    }
                                    break;
                                case NetConnectionStatus.Disconnected:
                                    //If the host disconnected, the session is closed. A disconnected guest is
                                    //removed from the guest connections.
                                    if (isHostEndPoint(incomingMessage.SenderEndPoint))
                                    {
                                        m_hostConnection = null;
                                        raiseSessionClosedEvent();
                                        Status = ConnectionStatus.DISCONNECTED;
                                    }
                                    m_guestConnections.Remove(incomingMessage.SenderConnection);

                                    break;
                                case NetConnectionStatus.Connected:

                                    if (isHostEndPoint(incomingMessage.SenderEndPoint))
                                    {
                                        m_logger.LogInfo("Connected to the host player at " + incomingMessage.SenderEndPoint + ".");
                                        m_hostConnection = incomingMessage.SenderConnection;
                                        Status = ConnectionStatus.CONNECTED;
                                    }
                                    if (m_confirmedGuestEndPoints.Contains(incomingMessage.SenderEndPoint))
                                    {
                                        m_logger.LogInfo("Connected to a guest player at " + incomingMessage.SenderEndPoint + ".");

                                        m_guestConnections.Add(incomingMessage.SenderConnection);
                                        m_guestEndPointsAwaitingApproval.Remove(incomingMessage.SenderEndPoint);
                                        m_logger.LogInfo("Connections ready " + m_guestConnections.Count + " / " + m_confirmedGuestEndPoints.Count);
                                        if (m_guestConnections.Count == m_confirmedGuestEndPoints.Count)
                                        {
                                            //Notify that all of our connections to other guests are ready.
                                            m_logger.LogInfo("Connected to all other guests, reporting guest connections as ready.");
                                            m_confirmedGuestEndPoints.Clear();
                                            raiseConnectionsReadyEvent();
                                        }
                                    }
                                    break;
                                case NetConnectionStatus.None://Uninitialized status
                                    if (isHostEndPoint(incomingMessage.SenderEndPoint))
                                    {
                                        m_hostConnection = null;
                                        Status = ConnectionStatus.OFF;
                                    }
                                    break;
                            }

                            string message = incomingMessage.ReadString();
                        }
                        catch (NetException e)
                        {
                            m_logger.BufferWarning("Received a connection status change message that didn't have expected contents.", e);
                        }
                        break;
                    case NetIncomingMessageType.Data:

                        try
                        {
                            MessageType messageType = (MessageType)(incomingMessage.ReadByte());

                            switch (messageType)
                            {
                                case MessageType.CHAT_MESSAGE:
                                    raiseChatMessageReceived(new IncomingNetworkMessage(incomingMessage));
                                    break;
                                case MessageType.PLAYER_JOINED:
                                    raisePlayerJoinedEvent(new IncomingNetworkMessage(incomingMessage));
                                    break;
                                case MessageType.PLAYER_LEFT:
                                    raisePlayerLeftEvent(new IncomingNetworkMessage(incomingMessage));
                                    break;
                                case MessageType.LEAVE_SESSION:
                                    raisePlayerLeftEvent(new IncomingNetworkMessage(incomingMessage));
                                    break;
                                case MessageType.SESSION_CLOSED:
                                    raiseSessionClosedEvent();
                                    break;
                                case MessageType.PLAYER_ID:
                                    raisePlayedIdAssignedEvent(new IncomingNetworkMessage(incomingMessage));
                                    break;
                                case MessageType.SESSION_UPDATE:
                                    raiseSessionUpdateEvent(new IncomingNetworkMessage(incomingMessage));
                                    break;
                                case MessageType.GUEST_LIST://Sent by the host player as instructions to connect to other guest players. After all have been connected to, this guest player will report their connections ready.
                                    try
                                    {
                                        int guestCount = incomingMessage.ReadInt32();
                                        m_logger.LogInfo("Guestplayers: "+guestCount);
                                        for (int i = 0; i < guestCount; i++)
                                        {
                                            IPEndPoint guestEndPoint = incomingMessage.ReadIPEndPoint();
                                            m_confirmedGuestEndPoints.Add(guestEndPoint);
                                            if (m_guestEndPointsAwaitingApproval.Contains(guestEndPoint))
                                            {
                                                //Discover this peer and connect to them, because they were waiting for us to confirm their connection.
                                                m_peer.DiscoverKnownPeer(guestEndPoint);
                                            }
                                        }
                                        if (guestCount == 0)
                                        {
                                            m_logger.LogInfo("We are the only guest player, reporting all guest connections as ready.");
                                            raiseConnectionsReadyEvent();
                                        }
                                    }
                                    catch (NetException e)
                                    {
                                        m_logger.BufferWarning("Received a network message of type " + messageType + " that did not have expected contents.", e);
                                    }
                                    break;
                                case MessageType.CONNECTION_INSTRUCTIONS:
                                    //Sent by the host player as instructions to connect to some other guest player by sending a discovery request to that peer.
                                    try
                                    {
                                        IPEndPoint guestEndPoint = incomingMessage.ReadIPEndPoint();
                                        m_logger.LogInfo("Received instructions to connect to an end point at " + guestEndPoint + ". Sending a discovery request there.");
                                        m_peer.DiscoverKnownPeer(guestEndPoint);
                                    }
                                    catch (NetException e)
                                    {
                                        m_logger.BufferWarning("Received a network message of type " + messageType + " that did not have expected contents.", e);
                                    }
                                    break;
                                case MessageType.PROMOTE_TO_HOST:
                                    raisePromotionToHostEvent(new IncomingNetworkMessage(incomingMessage));
                                    break;
                                case MessageType.START_GAME:
                                    LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.SendMessage("Starting the game...");
                                    raiseGameStartEvent();
                                    break;
                                case MessageType.SOLAR_SYSTEM_SETTINGS:
                                    raiseSolarSystemSettingsReceivedEvent(new IncomingNetworkMessage(incomingMessage));
                                    break;
                                case MessageType.PERMISSION_TO_START:
                                    raisePermittedToStartEvent();
                                    break;
                            }
                        }
                        catch (NetException e)
                        {
                            m_logger.BufferWarning("Received a custom data message that didn't have expected contents. Message was received from " + incomingMessage.SenderEndPoint, e);
                        }
                        break;
                    case NetIncomingMessageType.Error:
                        m_logger.BufferDebug("Received a corrupted network message. This should never happen, something might be wrong.");
                        break;
                }//switch
                m_peer.Recycle(incomingMessage);
            }//while
        }//MaintainConnection()

        /// <summary>
        /// Tells whether the endpoint is the end point of the session host this guest connection was created for.
        /// </summary>
        /// <param name="endPoint">The endpoint to compare to.</param>
        /// <returns></returns>
        private bool isHostEndPoint(IPEndPoint endPoint)
        {
            bool isHostEndPoint = false;
            if (m_hostEndPoint != null)
            {
                if (endPoint.Equals(m_hostEndPoint))
                {
                    isHostEndPoint = true;
                }
            }
            return isHostEndPoint;
        }


        /// <summary>
        /// Sends a message to the host player using the existing network connection if it has been established. Otherwise shows a debug message.
        /// </summary>
        /// <param name="message">Message to send.</param>
        public override void SendMessage(OutgoingNetworkMessage message)
        {
            if (m_hostConnection != null)
            {
                NetOutgoingMessage lidgrenMessage = serializeMessage(message);

                //Send the message as a reliable, ordered message.
                m_peer.SendMessage(lidgrenMessage, m_hostConnection, NetDeliveryMethod.ReliableOrdered);
            }
            else
            {
                m_logger.BufferDebug("Sending a network message failed. Tried to send a message without an established connection to the session host. Number of connections: " + m_peer.ConnectionsCount + ".");
            }
        }
        /// <summary>
        /// This method is supposed to be called by a LANLobbyDiscoveryClient through an interface class. Tells the class to start discovering peers. 
        /// </summary>
        /// <remarks>
        /// This ties closely to the LANLobbyDiscoveryClient implementation and should be avoided in any other cases.
        /// </remarks>
        /// <param name="endPoint">Local end point through which the peer has been discovered.</param>
        public void Connect(IPEndPoint endPoint)
        {
            m_peer.Connect(endPoint);
        }
    }
}
