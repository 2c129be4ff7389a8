using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Lidgren.Network;
using UnityEngine;
using Interplanetary;
using Interplanetary.Internal;

namespace Interplanetary.Internal
{
    /// <summary>
    /// Wraps a Lidgren peer. Outgoing gameplay messages are queued and released one per send delay.
    /// Incoming ones are queued and delivered one per receive delay. Connection status changes are
    /// held while the action view is active.
    /// </summary>
    public class NetworkGameplayConnection : GameplayConnection
    {
        // lidgren network connection reference
        NetPeer m_peer;
        Log m_logger;

        // connections to the host and the guests
        protected NetConnection m_hostConnection;
        protected List<NetConnection> m_guestConnections;

        //queueing of send messages:
        List<QueuedMessage> m_messageQueue;
        Stopwatch m_stopwatchSend = new Stopwatch();

        //queueing for receive messages
        List<ReceivedMessageQueue> m_receivedMessages;
        Stopwatch m_stopwatchReceive = new Stopwatch();

        //player settings(sending and receiving delay)
        float m_sendDelay;
        float m_receiveDelay;

        //queueing for disconnect messages due to actionview
        List<BufferedDisconnectedMessage> m_bufferedDisconnectMessage;

        // starting timers only once per game start.
        bool StopwatchStarted = false;

        // flag for when gamemode is in actionview
        bool IsActionview = false;

        /// <summary>
        /// While true, incoming status changes are held. After it turns false, they are replayed
        /// one per MaintainConnection call.
        /// </summary>
        public void SetActionviewState(bool actionviewState)
        {
            IsActionview = actionviewState;
        }

        /// <summary>
        /// client-side network connection
        /// </summary>
        /// <param name="peer">netpeer network reference from guest's server</param>
        /// <param name="host">connection ot the gamehost</param>
        /// <param name="guestList">list of connection to guests (on client-side, you would only be able to find</param>
        public NetworkGameplayConnection(NetPeer peer,NetConnection host ,List<NetConnection> guestList)
        {
            m_peer = peer;
            m_hostConnection = host;
            // The caller's list is kept by reference, so UpdateHostNetConnection removing the host
            // also changes the caller's list.
            m_guestConnections = guestList;

            m_messageQueue = new List<QueuedMessage>();
            m_receivedMessages = new List<ReceivedMessageQueue>();
            m_bufferedDisconnectMessage = new List<BufferedDisconnectedMessage>();

            // Delays are read only in the constructors, so later preference changes do not reach
            // this connection.
            updatePlayerSettings();
            m_logger = new Log("gameplay_connection_guest");
        }

        /// <summary>
        /// connection for hosts, don't need reference to a specific player connection, the host 
        /// just sends messages to all forced ones. This is for both host and client.
        /// </summary>
        /// <param name="peer"></param>
        /// <param name="guestList"></param>
        public NetworkGameplayConnection(NetPeer peer, List<NetConnection> guestList)
        {
            m_peer = peer;
            // The host connection stays null here, so every disconnect, defeat or surrender is
            // reported through the client events.
            m_guestConnections = guestList;

            m_messageQueue = new List<QueuedMessage>();
            m_receivedMessages = new List<ReceivedMessageQueue>();
            m_bufferedDisconnectMessage = new List<BufferedDisconnectedMessage>();

            updatePlayerSettings();
            m_logger = new Log("gameplay_connection_host");
        }

        public void UpdateHostNetConnection(Identifier newHostId)
        {
            // Cleared first so a failed lookup leaves null rather than the previous host. If
            // several connections match, the last match wins.
            m_hostConnection = null;

            for (int i = 0; i < m_peer.Connections.Count; i++)
            {
                // Identifiers are compared by their string forms.
                if (newHostId.ToString().Equals(m_peer.Connections[i].RemoteUniqueIdentifier.ToString()))
                {
                    m_hostConnection = m_peer.Connections[i];
                }
            }

            if(m_hostConnection != null)
            {
                // Taken out of the guest list so the new host is not also counted as a guest.
                // Removing an entry that is not in the list does nothing.
                m_guestConnections.Remove(m_hostConnection);
            }
            else
            {
                m_logger.LogWarning("something went wrong when finding new host connection");
            }
        }

        public void SendLogTraceMessage(string message)
        {
        }
        public List<NetConnection> GetGuestConnetionList()
        {
            // Returns the live list, so caller changes affect checkIfPlayer.
            return m_guestConnections;

        }

        /// <summary>
        /// shutting down network connection, for both host and guests
        /// </summary>
        /// <param name="disconnectMessage">this is only interpreted when shutting down normally, and is not relevant from crashes, where the connection just closes</param>
        public void Shutdown(string disconnectMessage)
        {
            m_peer.Shutdown(disconnectMessage);
        }

        /// <summary>
        /// updates the network connection, reads messages from network
        /// </summary>
        public void MaintainConnection()
        {
            // starting timer only once
            if(!StopwatchStarted)
            {
                m_stopwatchSend.Start();
                m_stopwatchReceive.Start();
                StopwatchStarted = true;
            }


            NetIncomingMessage msg;
            // Drains every pending network message in one call, while messageBuffer below releases
            // at most one queued item of each kind.
            while ((msg = m_peer.ReadMessage()) != null)
            {
                switch (msg.MessageType)
                {
                    // lidgren debug/diagnostics messages
                    case NetIncomingMessageType.VerboseDebugMessage:
                    case NetIncomingMessageType.DebugMessage:
                        break;

                    case NetIncomingMessageType.WarningMessage:
                    case NetIncomingMessageType.ErrorMessage:
                        m_logger.BufferWarning("Lidgren message: " + msg.ReadString());
                        break;

                    // we receive a response to previous attempt at connecting to a lan party or server
                    case NetIncomingMessageType.StatusChanged:
                        {
                            // Status messages carry the status byte followed by the reason string,
                            // so the reads must stay in this order.
                            NetConnectionStatus newStatus = (NetConnectionStatus)msg.ReadByte();
                            string reason = msg.ReadString();
                            NetConnection senderCon = msg.SenderConnection;
                            // Wrapping the status change lets the same handler run it now or
                            // later, after the action view ends.
                            BufferedDisconnectedMessage queMessage = new BufferedDisconnectedMessage(newStatus, reason, senderCon);

                            if (!IsActionview)
                            {
                                statusChangedMessage(queMessage);
                            }
                            else
                            {
                                m_bufferedDisconnectMessage.Add(queMessage);
                            }
                            break;
                        }

                    case NetIncomingMessageType.ConnectionLatencyUpdated:
                        break;

                    // data from sources which we don't have a connection to is discarded
                    case NetIncomingMessageType.UnconnectedData:
                        m_logger.BufferInfo("Received data from a source we don't have a connection with. Source endpoint: " + msg.SenderEndPoint + ".");
                        break;

                    case NetIncomingMessageType.Data:
                        // The first byte is consumed here, so GameplayMessage reads from the byte
                        // after it. Data messages whose first byte is not 25 are dropped without a
                        // log entry.
                        byte chanNr = msg.ReadByte();
                        if (chanNr == 25)
                        {
                            GameplayMessage message = new GameplayMessage(msg);
                            ReceivedMessageQueue enqueueMessage = new ReceivedMessageQueue(message, msg.SenderConnection.RemoteUniqueIdentifier);
                            m_receivedMessages.Add(enqueueMessage);
                        }
                        break;

                    // received a message which could not be read due to lack of data or otherwise corrupted; this should never happen under normal circumstances.
                    case NetIncomingMessageType.Error:
                        m_logger.BufferWarning("Received a corrupted network message. This should never happen, something might be wrong.");
                        break;

                    default:
                        break;
                }


                // 1000 attempts when recycling messages
                for (int i = 0; i < 1000; i++)
                {
                    try
                    {
                        m_peer.Recycle(msg);
                        break;
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogWarning("Lidgren recycle warning: " + e);
                    }
                }
            }

            // method handles all sending and receiving the possible queued messages
            messageBuffer();
        }

        /// <summary>
        /// handles buffering/queueing of incoming and outgoing messages
        /// </summary>
        void messageBuffer()
        {
            // Per call, one outgoing send goes first, then one incoming delivery, then one held
            // status change.
            sendQueuedMessage();
            receiveQueue();
            bufferedDisconnectMessages();
        }

        void bufferedDisconnectMessages()
        {
            // Replays one held status change per call, oldest first. If the action view starts
            // again, the rest stay held until it ends.
            if(!IsActionview && m_bufferedDisconnectMessage.Count > 0)
            { 
                statusChangedMessage(m_bufferedDisconnectMessage[0]);
                m_bufferedDisconnectMessage.Remove(m_bufferedDisconnectMessage[0]);
            }
        }

        void statusChangedMessage(BufferedDisconnectedMessage _incoming)
        {
            NetConnectionStatus newStatus = _incoming.status;
            string reason = _incoming.reason;
            NetConnection senderCon = _incoming.SenderConnnection;

            // if disconnected, the network disconnect reason is interpreted to see if this was due to a network or player abort. if it was the latter, notify game server of the situation.
            if (newStatus == NetConnectionStatus.Disconnected && checkIfPlayer(senderCon))
            {
                // The reason is matched against the enum names as strings, so the remote side must
                // close with exactly those texts.
                if (reason.Equals(NetworkClosingMessages.reason.NetworkClosingDown.ToString()))
                {
                    // With a known host connection, the sender is classed as host or client by
                    // endpoint. Without one, every sender is reported as a client.
                    if(m_hostConnection != null)
                    {
                        if(!senderCon.RemoteEndPoint.Equals(m_hostConnection.RemoteEndPoint))
                        {
                            if (OnClientDisconnect != null)
                            {
                                OnClientDisconnect(new Identifier(senderCon.RemoteUniqueIdentifier));
                            }
                        }
                        else
                        {
                            if (OnHostDisconnect != null)
                            {
                                OnHostDisconnect(new Identifier(senderCon.RemoteUniqueIdentifier));
                            }
                        }

                    }
                    else
                    {
                        if (OnClientDisconnect != null)
                        {
                            OnClientDisconnect(new Identifier(senderCon.RemoteUniqueIdentifier));
                        }
                    }
                    
                }
                else if (reason.Equals(NetworkClosingMessages.reason.Surrendered.ToString()))
                {
                    if (m_hostConnection != null)
                    {
                        if (!senderCon.RemoteEndPoint.Equals(m_hostConnection.RemoteEndPoint))
                        {
                            if (OnClientSurrender != null)
                            {
                                OnClientSurrender(new Identifier(senderCon.RemoteUniqueIdentifier));
                            }
                        }
                        else
                        {
                            if (OnHostSurrender != null)
                            {
                                OnHostSurrender(new Identifier(senderCon.RemoteUniqueIdentifier));
                            }
                        }

                    }
                    else
                    {
                        if (OnClientSurrender != null)
                        {
                            OnClientSurrender(new Identifier(senderCon.RemoteUniqueIdentifier));
                        }
                    }
                }
                else if (reason.Equals(NetworkClosingMessages.reason.Defeated.ToString()))
                {
                    if (m_hostConnection != null)
                    {
                        if (!senderCon.RemoteEndPoint.Equals(m_hostConnection.RemoteEndPoint))
                        {
                            if (OnClientDefeat != null)
                            {
                                OnClientDefeat(new Identifier(senderCon.RemoteUniqueIdentifier));
                            }
                        }
                        else
                        {
                            if (OnHostDefeat != null)
                            {
                                OnHostDefeat(new Identifier(senderCon.RemoteUniqueIdentifier));
                            }
                        }
                    }
                    else
                    {
                        if (OnClientDefeat != null)
                        {
                            OnClientDefeat(new Identifier(senderCon.RemoteUniqueIdentifier));
                        }
                    }

                }
                // deprecated/should never occur anymore, as victory logic by sending a defeat message is now no longer done, but is intended to be marked explicitly on all clients
                else if (reason.Equals(NetworkClosingMessages.reason.Won.ToString()))
                {
                    m_logger.LogWarning("Player has disconnected with 'won' message, but this shouldn't trigger... yet");
                }
                // if the network connection times out, notify other clients of the lost connection but no update
                else
                {
                    m_logger.LogWarning("Connection timed out. Attempt to reconnect?");

                    if (m_hostConnection != null)
                    {
                        if (!senderCon.RemoteEndPoint.Equals(m_hostConnection.RemoteEndPoint))
                        {
                            if (OnClientDisconnect != null)
                            {
                                OnClientDisconnect(new Identifier(senderCon.RemoteUniqueIdentifier));
                            }
                        }
                        else
                        {
                            if (OnHostDisconnect != null)
                            {
                                OnHostDisconnect(new Identifier(senderCon.RemoteUniqueIdentifier));
                            }
                        }

                    }
                    else
                    {
                        if (OnClientDisconnect != null)
                        {
                            OnClientDisconnect(new Identifier(senderCon.RemoteUniqueIdentifier));
                        }
                    }


                }


            }
            else
            {

            }
        }

        /// <summary>
        /// Matches by remote endpoint, not by unique identifier.
        /// </summary>
        bool checkIfPlayer(NetConnection disconnectConnection)
        {
            bool isPlayerConnection = false;

            for(int i = 0; i < m_guestConnections.Count; i++)
            {
                if(m_guestConnections[i].RemoteEndPoint.Equals(disconnectConnection.RemoteEndPoint) )
                {
                    isPlayerConnection = true;
                }
            }

            if(m_hostConnection != null && m_hostConnection.RemoteEndPoint.Equals(disconnectConnection.RemoteEndPoint))
            {
                isPlayerConnection = true;
            }
            

            return isPlayerConnection;
        }

        #region actions

        /// <summary>
        /// event for when receiving a gameplay message
        /// </summary>
        private event NetworkGameplayEventHandler OnMessageReceive;

        /// <summary>
        /// client/guest has disconnected
        /// </summary>
        private event RemotePlayerEventHandler OnClientDisconnect;

        /// <summary>
        /// host has disconnected
        /// </summary>
        private event RemotePlayerEventHandler OnHostDisconnect;

        /// <summary>
        /// client/guest has been defeated
        /// </summary>
        private event RemotePlayerEventHandler OnClientDefeat;

        /// <summary>
        /// host has been defeated
        /// </summary>
        private event RemotePlayerEventHandler OnHostDefeat;


        /// <summary>
        /// client/guest has surrendered
        /// </summary>
        private event RemotePlayerEventHandler OnClientSurrender;

        /// <summary>
        /// host has surrendered
        /// </summary>
        private event RemotePlayerEventHandler OnHostSurrender;


        /// <summary>
        /// triggers when receiving a network gameplay message, for assignment of listeners only
        /// </summary>
        public event NetworkGameplayEventHandler MessageReceived
        {
            add { OnMessageReceive += value; }
            remove { OnMessageReceive -= value; }
        }

        /// <summary>
        /// triggers when detecting a disconnected player
        /// </summary>
        public event RemotePlayerEventHandler PlayerDisconnectDetected
        {
            add { OnClientDisconnect += value; }
            remove { OnClientDisconnect -= value; }
        }

        /// <summary>
        /// triggers when detecting a disconnected host
        /// </summary>
        public event RemotePlayerEventHandler HostDisconnectDetected
        {
            add { OnHostDisconnect += value; }
            remove { OnHostDisconnect -= value; }
        }


        /// <summary>
        /// triggers when detecting a defeated player
        /// </summary>
        public event RemotePlayerEventHandler ClientDefeatDetected
        {
            add { OnClientDefeat += value; }
            remove { OnClientDefeat -= value; }
        }

        /// <summary>
        /// triggers when detecting a defeated host
        /// </summary>
        public event RemotePlayerEventHandler HostDefeatDetected
        {
            add { OnHostDefeat += value; }
            remove { OnHostDefeat -= value; }
        }

        /// <summary>
        /// triggers when detecting a surrendered player
        /// </summary>
        public event RemotePlayerEventHandler ClientSurrenderDetected
        {
            add { OnClientSurrender += value; }
            remove { OnClientSurrender -= value; }
        }

        /// <summary>
        /// triggers when detecting a surrendered host
        /// </summary>
        public event RemotePlayerEventHandler HostSurrenderDetected
        {
            add { OnHostSurrender += value; }
            remove { OnHostSurrender -= value; }
        }

        private void updatePlayerSettings()
        {
            // PlayerPrefs.GetFloat returns 0 for a missing key, which means no added delay beyond
            // 1 ms.
            m_sendDelay = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.network_sdelay.ToString());
            m_receiveDelay = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.network_rdelay.ToString());
        }
        #endregion

        /// <summary>
        /// gameplay message to send to everyone
        /// </summary>
        public void SendMessageToAll(GameplayMessage message)
        {
            // Goes to every peer connection, including the host on a guest, not only the guest
            // list.
            foreach (var recipient in m_peer.Connections)
            {
                sendReliableMessage(message, recipient);
            }
        }

        /// <summary>
        /// gameplay message to send to host only
        /// </summary>
        public void SendMessageToHost(GameplayMessage message)
        {
            sendReliableMessage(message, m_hostConnection);
        }

        /// <summary>
        /// gameplay message to send to a specifically chosen player
        /// </summary>
        public void SendMessage(GameplayMessage message, Identifier recipientPlayerId)
        {
            NetConnection recipient = m_peer.Connections.Find((_connection) =>
            {
                Identifier sendingPlayerIdentifier = new Identifier(_connection.RemoteUniqueIdentifier);
                return sendingPlayerIdentifier == recipientPlayerId;
            });

            // An unknown recipient id drops the message without any log entry.
            if (recipient != null)
            {
                sendReliableMessage(message, recipient);
            }
        }

        /// <summary>
        /// send message to everyone except for one specified player. this is so the server/host can mirror messages to the other clients
        /// </summary>
        /// <param name="message"></param>
        /// <param name="excludedPlayerId"></param>
        public void SendMessageToAllExcept(GameplayMessage message, Identifier excludedPlayerId)
        {
            foreach (var recipient in m_peer.Connections)
            {
                if (new Identifier(recipient.RemoteUniqueIdentifier) != excludedPlayerId)
                {
                    sendReliableMessage(message, recipient);
                }
            }
        }

        /// <summary>
        /// for internal use - message send routine for when receiving a message for sending
        /// </summary>
        /// <param name="message"></param>
        /// <param name="recipient"></param>
        void sendReliableMessage(GameplayMessage message, NetConnection recipient)
        {
            try
            {
                int typeSize = 1;
                // The buffer size is 1 byte for the type, plus 4, plus the UTF-8 byte count of the
                // contents. For example, "abc" gives 1 + 4 + 3 = 8 bytes. Null contents throw
                // here, so that message is never queued.
                int contentSize = 4 + Encoding.UTF8.GetByteCount(message.Contents);
                int packetSize = typeSize + contentSize;

                // create lidgren message and serialize message into it
                NetOutgoingMessage msgToSend = m_peer.CreateMessage(packetSize);
                message.Serialize(msgToSend);

                // Nothing is sent yet; sendQueuedMessage sends it later with ReliableOrdered
                // delivery.
                QueuedMessage queueMessage = new QueuedMessage(msgToSend, recipient);
                m_messageQueue.Add(queueMessage);

            }
            // the message had contents of null, this should really never happen.
            catch (ArgumentNullException e)
            {
                m_logger.LogDebug("Tried to send a network message of type " + message.Type + " with null contents. " +
                                  "The contents of a message can be empty, but not null. " +
                                  "Message was not sent.", e);
            }
        }

        /// <summary>
        /// private method to enact the sending of a queued message
        /// </summary>
        void sendQueuedMessage()
        {
            // Releases at most one queued message per interval. The delay is in milliseconds, and
            // the comparison is strict, so a delay of 0 still needs 1 ms to pass. For example,
            // with a 100 ms delay and 5 messages queued, the last one leaves after at least 500
            // ms. A slow frame rate stretches this further.
            if (m_stopwatchSend.ElapsedMilliseconds > m_sendDelay)
            {
                if (m_messageQueue.Count > 0)
                {
                    QueuedMessage queuedMessage = m_messageQueue[0];


                    if (!queuedMessage.sending)
                    {
                        // send it, once.
                        queuedMessage.sending = true;

                        try
                        {
                            m_peer.SendMessage(queuedMessage.msg, queuedMessage.recipient, NetDeliveryMethod.ReliableOrdered);
                        }
                        finally
                        {
                            m_messageQueue.Remove(queuedMessage);
                        }
                    }
                }

                // The timer resets even when the queue is empty, so a message queued right after a
                // reset waits a full interval.
                m_stopwatchSend.Reset();
                m_stopwatchSend.Start();
            }

        }
        /// <summary>
        /// private method to enact the receiving of a queued message
        /// </summary>
        void receiveQueue()
        {
            // Delivers at most one received message per interval to listeners, paced the same way
            // as sending. Arrival order is kept because the head of the list is always taken
            // first.
            if (m_stopwatchReceive.ElapsedMilliseconds > m_receiveDelay)
            {
                if (m_receivedMessages.Count > 0)
                {
                    ReceivedMessageQueue queuedMessage = m_receivedMessages[0];

                    GameplayMessage message = queuedMessage.msg;
                    Identifier sendingPlayer = queuedMessage.sender;


                    // notify listeners of the incoming gameplay message
                    if (OnMessageReceive != null)
                        OnMessageReceive(message, sendingPlayer);

                    // Removal comes after the handlers run. A handler that throws leaves the
                    // message at the head, and it is retried on the next interval.
                    m_receivedMessages.Remove(queuedMessage);
                }

                m_stopwatchReceive.Reset();
                m_stopwatchReceive.Start();
            }
        }
    }

    /// <summary>
    /// Pairs a received gameplay message with its sender's identifier, taken from the Lidgren
    /// unique identifier.
    /// </summary>
    public class ReceivedMessageQueue
    {
        public ReceivedMessageQueue(GameplayMessage message, long sendingplayer)
        {
            msg = message;
            sender = new Identifier(sendingplayer);
        }
        public GameplayMessage msg { get; set; }
        public Identifier sender { get; set; }
    }

    public class QueuedMessage
    {
        public QueuedMessage(NetOutgoingMessage _message, NetConnection _recipient)
        {
            msg = _message;
            recipient = _recipient;
            sending = false;
        }

        public NetOutgoingMessage msg { get; set; }
        public NetConnection recipient { get; set; }
        public bool sending { get; set; }


    }
    /// <summary>
    /// Holds any status change, not only disconnects. The status is filtered only when it is
    /// replayed.
    /// </summary>
    public class BufferedDisconnectedMessage
    {
        public BufferedDisconnectedMessage(NetConnectionStatus _newstatus, string _disconnectReason, NetConnection _senderConnection)
        {
            status = _newstatus;
            reason = _disconnectReason;
            SenderConnnection = _senderConnection;

        }
        public NetConnectionStatus status { get; set; }
        public string reason { get; set; }

        public NetConnection SenderConnnection { get; set; }
    }

    /// <summary>
    /// Has no network behind it, so sending to all does nothing.
    /// </summary>
    public class HotseatConnection : GameplayConnection
    {
        public HotseatConnection()
        {
        }

        public void SendMessageToAll(GameplayMessage message)
        {
        }
    }
}
