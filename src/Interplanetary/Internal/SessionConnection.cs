/*
 * Abstract base for the connections that carry one game session over a Lidgren NetPeer. Subclasses
 * assign m_peer and the public end point and implement message pumping and sending. The base class
 * reports ports, checks whether any peer connection goes to a given end point, and serializes
 * outgoing messages into buffers sized ahead of time by the same byte formula that
 * OnlineLobbyConnection uses.
 */
namespace Interplanetary.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using Lidgren.Network;

    public abstract class SessionConnection
    {
        /// <summary>
        /// Assigned by subclasses; PrivatePort, serializeMessage and IsConnectedTo all dereference
        /// it.
        /// </summary>
        protected NetPeer m_peer;
        /// <summary>
        /// Null until a subclass learns its public end point; PublicPort reads 0 meanwhile.
        /// </summary>
        protected IPEndPoint m_ownPublicEndPoint;

        abstract public void MaintainConnection();
        abstract public void SendMessage(OutgoingNetworkMessage message);

        public SessionConnection()
        {
        }

        public int PrivatePort
        {
            get
            {
                return this.m_peer.Port;
            }
        }

        public int PublicPort
        {
            get
            {
                int publicPort = 0;

                if (m_ownPublicEndPoint != null)
                {
                    publicPort = this.m_ownPublicEndPoint.Port;
                }

                return publicPort;
            }
        }

        protected NetOutgoingMessage serializeMessage(OutgoingNetworkMessage message)
        {
            int totalBytes = calculateMaxMessageSize(message.Contents);

            // The computed size sets the buffer's initial capacity before Serialize writes into
            // it.
            NetOutgoingMessage outgoingMessage = m_peer.CreateMessage(totalBytes);
            message.Serialize(outgoingMessage);

            return outgoingMessage;
        }

        /// <summary>
        /// 1 type byte plus a 4-byte length plus the UTF-8 bytes, so "héllo" (6 UTF-8 bytes) gives
        /// 11.
        /// </summary>
        protected int calculateMaxMessageSize(string contents)
        {
            const int MESSAGE_TYPE_IN_BYTES = sizeof(byte);
            const int STRING_LENGTH_IN_BYTES = sizeof(Int32);
            int stringInBytes = System.Text.Encoding.UTF8.GetByteCount(contents) + STRING_LENGTH_IN_BYTES;
            int totalBytes = MESSAGE_TYPE_IN_BYTES + stringInBytes;

            return totalBytes;
        }

        /// <summary>Checks if this connection is connected to an end point.</summary>
        /// <param name="endPoint">End point in question.</param>
        /// <returns>True if this connection is connected to the end point, false otherwise.</returns>
        public bool IsConnectedTo(IPEndPoint endPoint)
        {
            bool isConnected = false;

            List<NetConnection> connections = m_peer.Connections;
            // Every connection is checked with no early exit, and the result is true if any remote
            // end point equals the argument.
            foreach (NetConnection connection in connections)
            {
                if (connection.RemoteEndPoint.Equals(endPoint))
                {
                    isConnected = true;
                }
            }

            return isConnected;
        }
    }
}
