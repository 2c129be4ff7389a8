// Stand-in for Lidgren.Network (see README): a small UDP replacement with only the members the game calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Lidgren.Network
{
    [Flags]
    public enum NetIncomingMessageType
    {
        Error = 0,
        StatusChanged = 1 << 0,
        UnconnectedData = 1 << 1,
        ConnectionApproval = 1 << 2,
        Data = 1 << 3,
        DiscoveryRequest = 1 << 5,
        DiscoveryResponse = 1 << 6,
        VerboseDebugMessage = 1 << 7,
        DebugMessage = 1 << 8,
        WarningMessage = 1 << 9,
        ErrorMessage = 1 << 10,
        NatIntroductionSuccess = 1 << 11,
        ConnectionLatencyUpdated = 1 << 12,
    }

    /// <summary>The byte at the start of every StatusChanged message.</summary>
    public enum NetConnectionStatus : byte
    {
        None = 0,
        InitiatedConnect = 1,
        ReceivedInitiation = 2,
        RespondedAwaitingApproval = 3,
        RespondedConnect = 4,
        Connected = 5,
        Disconnecting = 6,
        Disconnected = 7,
    }

    /// <summary>Every send here is reliable and ordered.</summary>
    public enum NetDeliveryMethod
    {
        ReliableOrdered = 67,
    }

    /// <summary>
    /// This stub has only two states. Lidgren also has Starting and ShutdownRequested, because its
    /// start and shutdown finish on its network thread, while here both take effect before the call
    /// returns.
    /// </summary>
    public enum NetPeerStatus
    {
        NotRunning = 0,
        Running = 2,
    }

    public class NetPeerConfiguration
    {
        private NetIncomingMessageType m_enabled = NetIncomingMessageType.StatusChanged | NetIncomingMessageType.Data
            | NetIncomingMessageType.DebugMessage | NetIncomingMessageType.WarningMessage | NetIncomingMessageType.ErrorMessage;

        public NetPeerConfiguration(string appIdentifier)
        {
            AppIdentifier = appIdentifier;
            SendBufferSize = 131071;
            ReceiveBufferSize = 131071;
            ConnectionTimeout = 25f;
        }

        /// <summary>Peers with different identifiers ignore each other's packets.</summary>
        public string AppIdentifier { get; private set; }
        /// <summary>Local UDP port; 0 lets the OS pick one.</summary>
        public int Port { get; set; }
        public bool AcceptIncomingConnections { get; set; }
        public int SendBufferSize { get; set; }
        public int ReceiveBufferSize { get; set; }
        /// <summary>Seconds without hearing from a connection before it is dropped.</summary>
        public float ConnectionTimeout { get; set; }

        public void EnableMessageType(NetIncomingMessageType type) { m_enabled |= type; }
        public void DisableMessageType(NetIncomingMessageType type) { m_enabled &= ~type; }
        internal bool IsMessageTypeEnabled(NetIncomingMessageType type) { return type == NetIncomingMessageType.Error || (m_enabled & type) == type; }
    }

    public class NetServer : NetPeer
    {
        public NetServer(NetPeerConfiguration configuration) : base(configuration) { configuration.AcceptIncomingConnections = true; }
    }

    public class NetClient : NetPeer
    {
        public NetClient(NetPeerConfiguration configuration) : base(configuration) { }
    }

    /// <summary>
    /// One UDP socket with a background thread that receives packets, runs handshakes, acks and
    /// resends reliable data, sends a heartbeat each second and drops silent connections. The game
    /// drains what arrived with ReadMessage. Each packet starts with a kind byte and a hash of the
    /// application identifier.
    /// </summary>
    public class NetPeer
    {
        internal enum Kind : byte { DiscoveryRequest = 1, DiscoveryResponse, Unconnected, Connect, ConnectResponse, ConnectEstablished, Data, Ack, Ping, Disconnect, NatIntroduction, NatPunch }

        internal readonly object m_lock = new object();
        private readonly int m_appHash;
        private readonly ConcurrentQueue<NetIncomingMessage> m_received = new ConcurrentQueue<NetIncomingMessage>();
        private readonly Dictionary<IPEndPoint, NetConnection> m_lookup = new Dictionary<IPEndPoint, NetConnection>();
        private readonly List<NetConnection> m_connections = new List<NetConnection>();
        private readonly HashSet<string> m_punchedTokens = new HashSet<string>();
        private volatile Socket m_socket;
        private int m_port;

        public NetPeer(NetPeerConfiguration configuration)
        {
            Configuration = configuration;
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(configuration.AppIdentifier ?? string.Empty)) hash = (hash ^ b) * 16777619;
            m_appHash = (int)hash;
            long id = 0;
            while (id == 0) id = BitConverter.ToInt64(RandomNumberGenerator.GetBytes(8), 0);
            UniqueIdentifier = id;
            Status = NetPeerStatus.NotRunning;
        }

        public NetPeerConfiguration Configuration { get; private set; }
        public long UniqueIdentifier { get; private set; }
        public NetPeerStatus Status { get; private set; }
        /// <summary>The bound port once started, else the configured one.</summary>
        public int Port { get { return m_socket != null ? m_port : Configuration.Port; } }

        /// <summary>A copy of the connected connections, in the order they connected.</summary>
        public List<NetConnection> Connections
        {
            get { lock (m_lock) return new List<NetConnection>(m_connections); }
        }

        public int ConnectionsCount
        {
            get { lock (m_lock) return m_connections.Count; }
        }

        internal static double Now { get { return Stopwatch.GetTimestamp() / (double)Stopwatch.Frequency; } }

        public void Start()
        {
            if (m_socket != null) return;
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.EnableBroadcast = true;
            socket.SendBufferSize = Configuration.SendBufferSize;
            socket.ReceiveBufferSize = Configuration.ReceiveBufferSize;
            socket.Bind(new IPEndPoint(IPAddress.Any, Configuration.Port));
            m_port = ((IPEndPoint)socket.LocalEndPoint).Port;
            m_socket = socket;
            Status = NetPeerStatus.Running;
            Thread thread = new Thread(() => networkLoop(socket));
            thread.IsBackground = true;
            thread.Name = "Lidgren stand-in " + Configuration.AppIdentifier;
            thread.Start();
        }

        /// <summary>Disconnects every connection with the given reason and closes the socket.</summary>
        public void Shutdown(string bye)
        {
            Socket socket;
            // The connections are closed and the socket released before this returns, unlike
            // Lidgren, which only requests the shutdown and lets its network thread carry it out.
            lock (m_lock)
            {
                if (m_socket == null) return;
                foreach (NetConnection connection in new List<NetConnection>(m_lookup.Values))
                {
                    connection.close(bye, true);
                }
                socket = m_socket;
                m_socket = null;
                Status = NetPeerStatus.NotRunning;
            }
            socket.Close();
        }

        /// <summary>The next queued message, or null when there is none.</summary>
        public NetIncomingMessage ReadMessage()
        {
            NetIncomingMessage message;
            return m_received.TryDequeue(out message) ? message : null;
        }

        /// <summary>
        /// Does nothing in this stub: messages are not pooled, so nothing is reused, unlike
        /// Lidgren, which returns the message to its pool.
        /// </summary>
        public void Recycle(NetIncomingMessage message) { }

        public NetOutgoingMessage CreateMessage() { return new NetOutgoingMessage(64); }
        public NetOutgoingMessage CreateMessage(int initialCapacity) { return new NetOutgoingMessage(initialCapacity); }

        /// <summary>
        /// The method and sequenceChannel arguments are ignored, so every message goes reliable and
        /// ordered on a single stream, and nothing is returned, where Lidgren returns a
        /// NetSendResult. The body is copied at the call, so the same message can be sent again,
        /// which Lidgren rejects with an exception.
        /// </summary>
        public void SendMessage(NetOutgoingMessage message, NetConnection recipient, NetDeliveryMethod method, int sequenceChannel = 0)
        {
            if (message == null) throw new ArgumentNullException("message");
            if (recipient == null) throw new ArgumentNullException("recipient");
            lock (m_lock) recipient.queueReliable(message.ToArray());
        }

        public void SendMessage(NetOutgoingMessage message, IList<NetConnection> recipients, NetDeliveryMethod method, int sequenceChannel)
        {
            foreach (NetConnection recipient in recipients) SendMessage(message, recipient, method, sequenceChannel);
        }

        public NetConnection Connect(IPEndPoint remoteEndPoint)
        {
            return Connect(remoteEndPoint, null);
        }

        /// <summary>Starts a handshake; the hail reaches the remote side as its ConnectionApproval message.
        /// A connection to the same endpoint that already exists is returned instead.</summary>
        public NetConnection Connect(IPEndPoint remoteEndPoint, NetOutgoingMessage hail)
        {
            if (m_socket == null) throw new NetException("Must call Start() first.");
            lock (m_lock)
            {
                NetConnection connection;
                if (m_lookup.TryGetValue(remoteEndPoint, out connection)) return connection;
                connection = new NetConnection(this, new IPEndPoint(remoteEndPoint.Address, remoteEndPoint.Port));
                connection.m_hail = hail != null ? hail.ToArray() : new byte[0];
                m_lookup[connection.RemoteEndPoint] = connection;
                connection.setStatus(NetConnectionStatus.InitiatedConnect, string.Empty);
                connection.sendConnect();
                return connection;
            }
        }

        /// <summary>Broadcasts a discovery request to the port (which reaches this machine too); where
        /// no broadcast route exists, it goes to the port on 127.0.0.1 instead.</summary>
        public void DiscoverLocalPeers(int port)
        {
            byte[] request = packet(Kind.DiscoveryRequest).ToArray();
            if (!sendRaw(request, new IPEndPoint(IPAddress.Broadcast, port)))
            {
                sendRaw(request, new IPEndPoint(IPAddress.Loopback, port));
            }
        }

        public void DiscoverKnownPeer(IPEndPoint endPoint)
        {
            sendPacket(packet(Kind.DiscoveryRequest), endPoint);
        }

        public void SendDiscoveryResponse(NetOutgoingMessage message, IPEndPoint recipient)
        {
            sendPacket(packet(Kind.DiscoveryResponse, message), recipient);
        }

        public void SendUnconnectedMessage(NetOutgoingMessage message, IPEndPoint recipient)
        {
            sendPacket(packet(Kind.Unconnected, message), recipient);
        }

        /// <summary>Tells host and client about each other; both punch towards the other's internal,
        /// then external endpoint, and each raises NatIntroductionSuccess (body: token) for the first punch it gets.</summary>
        public void Introduce(IPEndPoint hostInternal, IPEndPoint hostExternal, IPEndPoint clientInternal, IPEndPoint clientExternal, string token)
        {
            NetOutgoingMessage toHost = packet(Kind.NatIntroduction);
            toHost.Write(clientInternal);
            toHost.Write(clientExternal);
            toHost.Write(token);
            sendPacket(toHost, hostExternal);
            NetOutgoingMessage toClient = packet(Kind.NatIntroduction);
            toClient.Write(hostInternal);
            toClient.Write(hostExternal);
            toClient.Write(token);
            sendPacket(toClient, clientExternal);
        }

        internal NetOutgoingMessage packet(Kind kind, NetOutgoingMessage payload = null)
        {
            NetOutgoingMessage packet = new NetOutgoingMessage(16);
            packet.Write((byte)kind);
            packet.Write(m_appHash);
            if (payload != null)
            {
                byte[] bytes = payload.ToArray();
                packet.Write(bytes, 0, bytes.Length);
            }
            return packet;
        }

        internal void sendPacket(NetOutgoingMessage packet, IPEndPoint recipient)
        {
            sendRaw(packet.ToArray(), recipient);
        }

        internal bool sendRaw(byte[] data, IPEndPoint recipient)
        {
            Socket socket = m_socket;
            if (socket == null || recipient == null) return false;
            try
            {
                socket.SendTo(data, recipient);
                return true;
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is ArgumentException || e is NotSupportedException)
            {
                // An unreachable or foreign-family address: the datagram is lost, as on a real network.
                return false;
            }
        }

        internal void surface(NetIncomingMessageType type, byte[] body, IPEndPoint sender, NetConnection connection)
        {
            if (Configuration.IsMessageTypeEnabled(type))
            {
                m_received.Enqueue(new NetIncomingMessage(type, body, sender, connection));
            }
        }

        /// <summary>Called by a connection whose status changed (under the lock).</summary>
        internal void onStatusChanged(NetConnection connection, NetConnectionStatus status, string reason)
        {
            if (status == NetConnectionStatus.Connected)
            {
                m_connections.Add(connection);
            }
            else if (status == NetConnectionStatus.Disconnected)
            {
                m_connections.Remove(connection);
                NetConnection current;
                if (m_lookup.TryGetValue(connection.RemoteEndPoint, out current) && current == connection)
                {
                    m_lookup.Remove(connection.RemoteEndPoint);
                }
            }
            NetOutgoingMessage body = new NetOutgoingMessage(8 + (reason ?? string.Empty).Length);
            body.Write((byte)status);
            body.Write(reason);
            surface(NetIncomingMessageType.StatusChanged, body.ToArray(), connection.RemoteEndPoint, connection);
        }

        private void networkLoop(Socket socket)
        {
            byte[] buffer = new byte[65536];
            double lastHeartbeat = 0;
            while (m_socket == socket)
            {
                try
                {
                    if (socket.Poll(10000, SelectMode.SelectRead))
                    {
                        EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        int length = socket.ReceiveFrom(buffer, ref from);
                        byte[] data = new byte[length];
                        Buffer.BlockCopy(buffer, 0, data, 0, length);
                        IPEndPoint sender = (IPEndPoint)from;
                        lock (m_lock) handlePacket(data, new IPEndPoint(sender.Address, sender.Port));
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                double now = Now;
                if (now - lastHeartbeat >= 0.01)
                {
                    lastHeartbeat = now;
                    lock (m_lock)
                    {
                        if (m_socket != socket) return;
                        foreach (NetConnection connection in new List<NetConnection>(m_lookup.Values)) connection.heartbeat(now);
                    }
                }
            }
        }

        private void handlePacket(byte[] data, IPEndPoint from)
        {
            NetIncomingMessage reader = new NetIncomingMessage(NetIncomingMessageType.Data, data, from, null);
            try
            {
                Kind kind = (Kind)reader.ReadByte();
                if (reader.ReadInt32() != m_appHash) return;
                NetConnection connection;
                m_lookup.TryGetValue(from, out connection);
                if (connection != null) connection.m_lastReceived = Now;
                switch (kind)
                {
                    case Kind.DiscoveryRequest:
                        surface(NetIncomingMessageType.DiscoveryRequest, new byte[0], from, null);
                        break;
                    case Kind.DiscoveryResponse:
                        surface(NetIncomingMessageType.DiscoveryResponse, reader.ReadRest(), from, null);
                        break;
                    case Kind.Unconnected:
                        surface(NetIncomingMessageType.UnconnectedData, reader.ReadRest(), from, connection);
                        break;
                    case Kind.Connect:
                        long remoteId = reader.ReadInt64();
                        handleConnect(connection, from, remoteId, reader.ReadRest());
                        break;
                    case Kind.ConnectResponse:
                        long responderId = reader.ReadInt64();
                        if (connection == null)
                        {
                            NetOutgoingMessage refusal = packet(Kind.Disconnect);
                            refusal.Write("Unknown connection");
                            sendPacket(refusal, from);
                        }
                        else if (connection.Status == NetConnectionStatus.InitiatedConnect)
                        {
                            connection.RemoteUniqueIdentifier = responderId;
                            connection.setStatus(NetConnectionStatus.Connected, "Connected");
                            sendPacket(packet(Kind.ConnectEstablished), from);
                        }
                        else if (connection.Status == NetConnectionStatus.Connected)
                        {
                            sendPacket(packet(Kind.ConnectEstablished), from);
                        }
                        break;
                    case Kind.ConnectEstablished:
                    case Kind.Ping:
                        if (connection != null && connection.Status == NetConnectionStatus.RespondedConnect)
                        {
                            connection.setStatus(NetConnectionStatus.Connected, "Connected");
                        }
                        break;
                    case Kind.Data:
                        if (connection == null) break;
                        if (connection.Status == NetConnectionStatus.RespondedConnect)
                        {
                            connection.setStatus(NetConnectionStatus.Connected, "Connected");
                        }
                        if (connection.Status == NetConnectionStatus.Connected) connection.receiveData(reader);
                        break;
                    case Kind.Ack:
                        if (connection != null) connection.receiveAck((uint)reader.ReadInt32());
                        break;
                    case Kind.Disconnect:
                        if (connection != null) connection.close(reader.ReadString(), false);
                        break;
                    case Kind.NatIntroduction:
                        IPEndPoint remoteInternal = reader.ReadIPEndPoint();
                        IPEndPoint remoteExternal = reader.ReadIPEndPoint();
                        NetOutgoingMessage punch = packet(Kind.NatPunch);
                        punch.Write(reader.ReadString());
                        sendPacket(punch, remoteInternal);
                        sendPacket(punch, remoteExternal);
                        break;
                    case Kind.NatPunch:
                        string token = reader.ReadString();
                        if (m_punchedTokens.Add(token))
                        {
                            NetOutgoingMessage body = new NetOutgoingMessage(token.Length + 4);
                            body.Write(token);
                            surface(NetIncomingMessageType.NatIntroductionSuccess, body.ToArray(), from, null);
                        }
                        break;
                }
            }
            catch (NetException)
            {
                // A truncated or foreign datagram is dropped.
            }
        }

        private void handleConnect(NetConnection connection, IPEndPoint from, long remoteId, byte[] hail)
        {
            if (connection != null)
            {
                if (connection.Status == NetConnectionStatus.InitiatedConnect)
                {
                    // Both sides connect at once: the peer with the larger identifier stays the
                    // initiator, the other one answers its request instead.
                    if (UniqueIdentifier > remoteId || !Configuration.AcceptIncomingConnections) return;
                }
                else if (connection.RemoteUniqueIdentifier == remoteId)
                {
                    // A repeated request: answer again if our response got lost.
                    if (connection.Status == NetConnectionStatus.RespondedConnect || connection.Status == NetConnectionStatus.Connected)
                    {
                        connection.sendConnectResponse();
                    }
                    return;
                }
                else
                {
                    // The remote peer restarted on the same endpoint.
                    connection.close("Connection reset by remote peer", false);
                    connection = null;
                }
            }
            if (!Configuration.AcceptIncomingConnections)
            {
                NetOutgoingMessage refusal = packet(Kind.Disconnect);
                refusal.Write("Not accepting incoming connections");
                sendPacket(refusal, from);
                return;
            }
            if (connection == null)
            {
                connection = new NetConnection(this, from);
                m_lookup[from] = connection;
            }
            connection.RemoteUniqueIdentifier = remoteId;
            connection.m_lastReceived = Now;
            if (Configuration.IsMessageTypeEnabled(NetIncomingMessageType.ConnectionApproval))
            {
                connection.setStatus(NetConnectionStatus.RespondedAwaitingApproval, string.Empty);
                surface(NetIncomingMessageType.ConnectionApproval, hail, from, connection);
            }
            else
            {
                connection.approve();
            }
        }
    }
}
