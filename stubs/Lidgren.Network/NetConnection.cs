// Stand-in for Lidgren.Network (see README): a small UDP replacement with only the members the game calls.
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Lidgren.Network
{
    /// <summary>
    /// One remote peer. Messages travel as numbered chunks (at most ChunkSize bytes, the last one
    /// flagged); each chunk is acked, resent until acked and delivered in order, so every send is
    /// reliable and ordered. All internal members run under the peer's lock.
    /// </summary>
    public class NetConnection
    {
        /// <summary>
        /// The Ping packet only refreshes the remote side's receive time and can promote a
        /// RespondedConnect connection; no reply or round trip is measured, so
        /// ConnectionLatencyUpdated is never raised here, unlike Lidgren, which times its pings to
        /// track latency.
        /// </summary>
        private const int ChunkSize = 1200;
        private const int Window = 32;
        private const double ResendDelay = 0.2;
        private const double HandshakeDelay = 1.0;
        private const int HandshakeAttempts = 5;
        private const double HeartbeatDelay = 1.0;

        private class Pending
        {
            public byte[] Packet;
            public double Sent;
        }

        private readonly NetPeer m_peer;
        private uint m_nextSequence;
        private readonly Queue<KeyValuePair<uint, byte[]>> m_waiting = new Queue<KeyValuePair<uint, byte[]>>();
        private readonly Dictionary<uint, Pending> m_unacked = new Dictionary<uint, Pending>();
        private uint m_expectedSequence;
        private readonly Dictionary<uint, byte[]> m_early = new Dictionary<uint, byte[]>();
        private readonly MemoryStream m_assembly = new MemoryStream();
        private double m_lastSent;
        private double m_lastHandshake;
        private int m_handshakes;
        internal double m_lastReceived;
        internal byte[] m_hail;

        internal NetConnection(NetPeer peer, IPEndPoint remoteEndPoint)
        {
            m_peer = peer;
            RemoteEndPoint = remoteEndPoint;
            m_lastReceived = NetPeer.Now;
        }

        public IPEndPoint RemoteEndPoint { get; private set; }
        public long RemoteUniqueIdentifier { get; internal set; }
        public NetConnectionStatus Status { get; private set; }

        /// <summary>Accepts a connection that raised ConnectionApproval.</summary>
        public void Approve()
        {
            lock (m_peer.m_lock)
            {
                if (Status == NetConnectionStatus.RespondedAwaitingApproval) approve();
            }
        }

        /// <summary>Refuses a connection that raised ConnectionApproval; the reason reaches the remote side.</summary>
        public void Deny(string reason)
        {
            lock (m_peer.m_lock)
            {
                if (Status == NetConnectionStatus.RespondedAwaitingApproval) close(reason, true);
            }
        }

        /// <summary>Both sides get StatusChanged Disconnected with this reason.</summary>
        public void Disconnect(string reason)
        {
            lock (m_peer.m_lock) close(reason, true);
        }

        public override string ToString()
        {
            return "[NetConnection to " + RemoteEndPoint + "]";
        }

        internal void setStatus(NetConnectionStatus status, string reason)
        {
            Status = status;
            m_peer.onStatusChanged(this, status, reason);
            if (status == NetConnectionStatus.Connected) pump();
        }

        internal void approve()
        {
            setStatus(NetConnectionStatus.RespondedConnect, string.Empty);
            sendConnectResponse();
        }

        internal void sendConnect()
        {
            m_handshakes++;
            m_lastHandshake = NetPeer.Now;
            NetOutgoingMessage packet = m_peer.packet(NetPeer.Kind.Connect);
            packet.Write(m_peer.UniqueIdentifier);
            packet.Write(m_hail, 0, m_hail.Length);
            send(packet.ToArray());
        }

        internal void sendConnectResponse()
        {
            m_lastHandshake = NetPeer.Now;
            NetOutgoingMessage packet = m_peer.packet(NetPeer.Kind.ConnectResponse);
            packet.Write(m_peer.UniqueIdentifier);
            send(packet.ToArray());
        }

        /// <summary>Splits the message into numbered chunks; they wait until the connection is up and the window has room.</summary>
        internal void queueReliable(byte[] message)
        {
            if (Status == NetConnectionStatus.Disconnected || Status == NetConnectionStatus.Disconnecting) return;
            int offset = 0;
            do
            {
                int count = System.Math.Min(ChunkSize, message.Length - offset);
                bool last = offset + count == message.Length;
                NetOutgoingMessage packet = m_peer.packet(NetPeer.Kind.Data);
                packet.Write((int)m_nextSequence);
                packet.Write((byte)(last ? 1 : 0));
                packet.Write(message, offset, count);
                m_waiting.Enqueue(new KeyValuePair<uint, byte[]>(m_nextSequence++, packet.ToArray()));
                offset += count;
            }
            while (offset < message.Length);
            pump();
        }

        private void pump()
        {
            if (Status != NetConnectionStatus.Connected) return;
            while (m_waiting.Count > 0 && m_unacked.Count < Window)
            {
                KeyValuePair<uint, byte[]> next = m_waiting.Dequeue();
                m_unacked[next.Key] = new Pending { Packet = next.Value, Sent = NetPeer.Now };
                send(next.Value);
            }
        }

        internal void receiveAck(uint sequence)
        {
            if (m_unacked.Remove(sequence)) pump();
        }

        /// <summary>Acks the chunk, holds early ones back and surfaces each completed message in order.</summary>
        internal void receiveData(NetIncomingMessage reader)
        {
            uint sequence = (uint)reader.ReadInt32();
            byte[] chunk = reader.ReadRest();
            NetOutgoingMessage ack = m_peer.packet(NetPeer.Kind.Ack);
            ack.Write((int)sequence);
            send(ack.ToArray());
            if ((int)(sequence - m_expectedSequence) < 0 || chunk.Length == 0) return;
            m_early[sequence] = chunk;
            while (m_early.TryGetValue(m_expectedSequence, out chunk))
            {
                m_early.Remove(m_expectedSequence++);
                m_assembly.Write(chunk, 1, chunk.Length - 1);
                if (chunk[0] == 1)
                {
                    byte[] message = m_assembly.ToArray();
                    m_assembly.SetLength(0);
                    m_peer.surface(NetIncomingMessageType.Data, message, RemoteEndPoint, this);
                }
            }
        }

        internal void heartbeat(double now)
        {
            switch (Status)
            {
                case NetConnectionStatus.InitiatedConnect:
                    if (now - m_lastHandshake < HandshakeDelay) return;
                    if (m_handshakes >= HandshakeAttempts)
                    {
                        close("Failed to establish connection - no response from remote host", false);
                    }
                    else
                    {
                        sendConnect();
                    }
                    return;
                case NetConnectionStatus.RespondedConnect:
                    if (now - m_lastHandshake >= HandshakeDelay) sendConnectResponse();
                    break;
                case NetConnectionStatus.Connected:
                    foreach (Pending pending in m_unacked.Values)
                    {
                        if (now - pending.Sent >= ResendDelay)
                        {
                            pending.Sent = now;
                            send(pending.Packet);
                        }
                    }
                    if (now - m_lastSent >= HeartbeatDelay) send(m_peer.packet(NetPeer.Kind.Ping).ToArray());
                    break;
            }
            if (now - m_lastReceived > m_peer.Configuration.ConnectionTimeout)
            {
                close("Connection timed out", false);
            }
        }

        /// <summary>Ends the connection. With notify, queued chunks go out first, then the reason to the remote side.</summary>
        internal void close(string reason, bool notify)
        {
            if (Status == NetConnectionStatus.Disconnected) return;
            if (notify)
            {
                if (Status == NetConnectionStatus.Connected)
                {
                    while (m_waiting.Count > 0) send(m_waiting.Dequeue().Value);
                }
                NetOutgoingMessage packet = m_peer.packet(NetPeer.Kind.Disconnect);
                packet.Write(reason);
                byte[] bytes = packet.ToArray();
                send(bytes);
                send(bytes);
                if (Status == NetConnectionStatus.Connected) setStatus(NetConnectionStatus.Disconnecting, reason);
            }
            m_waiting.Clear();
            m_unacked.Clear();
            m_early.Clear();
            setStatus(NetConnectionStatus.Disconnected, reason);
        }

        private void send(byte[] packet)
        {
            m_lastSent = NetPeer.Now;
            m_peer.sendRaw(packet, RemoteEndPoint);
        }
    }
}
