/*
 * Checks, while the lobby is not in game, whether a session connection has reached a given
 * endpoint, and if not, forwards the connection's public port to its private port over UPnP.
 * UPnPFallback then also asks for another NAT introduction carrying the stored host identifier,
 * while UPnPFallbackWithoutConnection only forwards the port.
 */
using System.Net;
using System.Net.Sockets;
using Interplanetary.Internal;
using Lidgren.Network;

namespace Interplanetary
{
    public class NATConnector
    {
        private readonly IPEndPoint m_connectionEndPoint;
        private readonly SessionConnection m_connection;
        private readonly Identifier m_hostId;

        public NATConnector(IPEndPoint connectionEndPoint, SessionConnection connection, Identifier hostId)
        {
            m_connectionEndPoint = connectionEndPoint;
            m_connection = connection;
            m_hostId = hostId;
        }

        /// <summary>
        /// Nothing happens in game or once the endpoint is connected; otherwise the port is
        /// forwarded before the NAT_INTRODUCTION_REQUEST is sent through the same session
        /// connection.
        /// </summary>
        public void UPnPFallback()
        {
            if (!LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.isIngame())
            {
                Log nc = new Log("NATConnector");
                if (!m_connection.IsConnectedTo(m_connectionEndPoint))
                {
                    //Fallback
                    UPnPForwarder.ForwardPort(m_connection.PublicPort, m_connection.PrivatePort);
                    string localPlayerId = this.m_hostId.ToString();

                    var outMessage = new OutgoingNetworkMessage(MessageType.NAT_INTRODUCTION_REQUEST, localPlayerId);
                    m_connection.SendMessage(outMessage);
                }
                else
                {
                    //NatIntroduction was successful
                }
            }
        }

        /// <summary>
        /// Same check and forwarding as UPnPFallback, but no introduction request is sent.
        /// </summary>
        public void UPnPFallbackWithoutConnection()
        {
            if (!LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.isIngame())
            {
                Log nc = new Log("NATConnector");
                if (!m_connection.IsConnectedTo(m_connectionEndPoint))
                {
                    //Fallback
                    UPnPForwarder.ForwardPort(m_connection.PublicPort, m_connection.PrivatePort);
                }
                else
                {
                    //NatIntroduction was successful
                }
            }
        }
    }
}
