// Stand-in for the game's online master server (see README): the lobby server that the online
// lobby (OnlineLobbyConnection, OnlineHostConnection, OnlineGuestConnection) talks to. It answers
// discovery with the client's public endpoint, approves connections (hail: the client's private
// endpoint), keeps the sessions and players in memory, lists the open sessions, passes joins,
// leaves and chat between the players of a session, promotes a guest when the host leaves, and on
// the host's start signal introduces the players of the session to each other (NAT introduction).
// Usage: dotnet run --project stubs/MasterServer [-- --port N]   (default port 10100)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Lidgren.Network;
using ServiceStack.Text;

namespace MasterServer
{
    /// <summary>A connected game client.</summary>
    class Client
    {
        public NetConnection Connection;
        /// <summary>The client's address as this server sees it.</summary>
        public IPEndPoint PublicEndPoint;
        /// <summary>The client's own address, from its connection hail.</summary>
        public IPEndPoint PrivateEndPoint;
        /// <summary>The client's player ID: its peer's unique identifier.</summary>
        public Identifier PlayerId;
        public Session Session;

        public override string ToString() { return PublicEndPoint + " (" + PlayerId + ")"; }
    }

    class Session
    {
        public SessionData Data;
        public Client Host;
        /// <summary>The connected players, the host first, then the guests in joining order.</summary>
        public List<Client> Members = new List<Client>();
    }

    static class Program
    {
        /// <summary>The client's peer uses this identifier (OnlineLobbyConnection) and port (OnlineMainLobby.Connect).</summary>
        const string AppIdentifier = "norderio_interplanetary";
        const int DefaultPort = 10100;

        static NetServer s_server;
        static readonly Dictionary<NetConnection, Client> s_clients = new Dictionary<NetConnection, Client>();
        static readonly List<Session> s_sessions = new List<Session>();
        static int s_lastSessionId;
        static int s_lastIntroduction;

        static int Main(string[] args)
        {
            int port = DefaultPort;
            if (args.Length != 0 && !(args.Length == 2 && args[0] == "--port" && int.TryParse(args[1], out port)))
            {
                Console.Error.WriteLine("usage: MasterServer [--port N]   (default " + DefaultPort + ")");
                return 2;
            }

            NetPeerConfiguration configuration = new NetPeerConfiguration(AppIdentifier);
            configuration.Port = port;
            configuration.AcceptIncomingConnections = true;
            configuration.EnableMessageType(NetIncomingMessageType.DiscoveryRequest);
            configuration.EnableMessageType(NetIncomingMessageType.ConnectionApproval);
            s_server = new NetServer(configuration);
            s_server.Start();
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => s_server.Shutdown("Master server shutting down.");
            log("master server listening on UDP port " + s_server.Port + " (application " + AppIdentifier + ")");

            while (true)
            {
                NetIncomingMessage message = s_server.ReadMessage();
                if (message == null)
                {
                    Thread.Sleep(1);
                    continue;
                }
                try
                {
                    handle(message);
                }
                catch (Exception e)
                {
                    log(message.SenderEndPoint + ": unreadable " + message.MessageType + " message (" + e.GetType().Name + ": " + e.Message + ")");
                }
            }
        }

        static void handle(NetIncomingMessage message)
        {
            Client client;
            switch (message.MessageType)
            {
                case NetIncomingMessageType.DiscoveryRequest:
                    {
                        // The client reads this as its own public endpoint.
                        NetOutgoingMessage answer = s_server.CreateMessage();
                        answer.Write(message.SenderEndPoint);
                        s_server.SendDiscoveryResponse(answer, message.SenderEndPoint);
                        log(message.SenderEndPoint + ": discovery request, answered with its public endpoint");
                    }
                    break;

                case NetIncomingMessageType.ConnectionApproval:
                    client = new Client();
                    client.Connection = message.SenderConnection;
                    client.PublicEndPoint = message.SenderEndPoint;
                    client.PrivateEndPoint = message.LengthBytes > 0 ? message.ReadIPEndPoint() : message.SenderEndPoint;
                    client.PlayerId = new Identifier { ID = message.SenderConnection.RemoteUniqueIdentifier.ToString() };
                    s_clients[message.SenderConnection] = client;
                    message.SenderConnection.Approve();
                    log(client + ": connection approved, private endpoint " + client.PrivateEndPoint);
                    break;

                case NetIncomingMessageType.StatusChanged:
                    {
                        NetConnectionStatus status = (NetConnectionStatus)message.ReadByte();
                        string reason = message.ReadString();
                        if (!s_clients.TryGetValue(message.SenderConnection, out client)) break;
                        if (status == NetConnectionStatus.Connected)
                        {
                            log(client + ": connected, " + lobbyPlayerCount() + " players in the lobby");
                        }
                        else if (status == NetConnectionStatus.Disconnected)
                        {
                            s_clients.Remove(message.SenderConnection);
                            log(client + ": disconnected (" + reason + "), " + lobbyPlayerCount() + " players in the lobby");
                            leaveSession(client);
                        }
                    }
                    break;

                case NetIncomingMessageType.Data:
                    if (s_clients.TryGetValue(message.SenderConnection, out client))
                    {
                        MessageType type = (MessageType)message.ReadByte();
                        if (!Enum.IsDefined(typeof(MessageType), type))
                        {
                            // E.g. the gameplay frames a host in game sends to all its connections.
                            log(client + ": message type " + (byte)type + " (" + message.LengthBytes + " bytes), not a lobby server request, ignored");
                            break;
                        }
                        string contents = message.LengthBytes > 1 ? message.ReadString() : string.Empty;
                        handleRequest(client, type, contents);
                    }
                    break;

                case NetIncomingMessageType.WarningMessage:
                case NetIncomingMessageType.ErrorMessage:
                    log("network: " + message.ReadString());
                    break;
            }
        }

        static void handleRequest(Client client, MessageType type, string contents)
        {
            log(client + ": " + type + " " + contents);
            switch (type)
            {
                case MessageType.SESSIONS_LIST_REQUEST:
                    sendSessionList(client);
                    break;
                case MessageType.HOST_SESSION:
                    hostSession(client, JsonSerializer.DeserializeFromString<SessionData>(contents));
                    break;
                case MessageType.JOIN_SESSION:
                    joinSession(client, JsonSerializer.DeserializeFromString<SessionJoinRequest>(contents));
                    break;
                case MessageType.LEAVE_SESSION:
                    // The notification names the player and session; the connection already says both.
                    leaveSession(client);
                    break;
                case MessageType.START_GAME:
                    startSession(client);
                    break;
                case MessageType.CHAT_MESSAGE:
                    relayChat(client, contents);
                    break;
                case MessageType.NAT_INTRODUCTION_REQUEST:
                    // Contents: the ID of the player the client could not reach yet.
                    reintroduce(client, contents);
                    break;
                case MessageType.READY_TO_HOST_CONFIRM:
                    log("  noted: " + client + " can take over hosting");
                    break;
                default:
                    log("  not a lobby server request, ignored");
                    break;
            }
        }

        /// <summary>
        /// SESSIONS_LIST: a JSON dictionary whose "session_list" (JSON SessionCollection of the
        /// sessions not started yet) and "player_count" (JSON int) are JSON strings themselves.
        /// </summary>
        static void sendSessionList(Client client)
        {
            SessionCollection collection = new SessionCollection();
            collection.Sessions = s_sessions.Where(s => !s.Data.SessionStarted).Select(s => new GameSession { SessionData = s.Data }).ToList();
            Dictionary<string, string> list = new Dictionary<string, string>();
            list["session_list"] = JsonSerializer.SerializeToString(collection);
            list["player_count"] = JsonSerializer.SerializeToString(lobbyPlayerCount());
            send(client, MessageType.SESSIONS_LIST, JsonSerializer.SerializeToString(list));
        }

        /// <summary>Connected players that are not in a started game.</summary>
        static int lobbyPlayerCount()
        {
            return s_clients.Values.Count(c => c.Connection.Status == NetConnectionStatus.Connected && (c.Session == null || !c.Session.Data.SessionStarted));
        }

        /// <summary>Lists the session with a new ID, which goes back to the host as SESSION_ID.</summary>
        static void hostSession(Client client, SessionData data)
        {
            if (data == null || data.SessionHost == null || data.SessionHost.PlayerId == null)
            {
                refuse(client, "The session to host had no host player.");
                return;
            }
            leaveSession(client);

            data.SessionId = new Identifier { ID = (++s_lastSessionId).ToString() };
            data.SessionStarted = false;
            if (data.Players == null || data.Players.Count == 0)
            {
                data.Players = new List<MultiplayerPlayer> { data.SessionHost };
            }
            Session session = new Session { Data = data, Host = client };
            session.Members.Add(client);
            s_sessions.Add(session);
            client.Session = session;
            client.PlayerId = data.SessionHost.PlayerId;

            send(client, MessageType.SESSION_ID, JsonSerializer.SerializeToString(data.SessionId));
            log("  session " + data.SessionId + " \"" + data.SessionName + "\" opened, " + s_sessions.Count + " sessions");
        }

        /// <summary>
        /// The others get PLAYER_JOINED; the joiner gets the whole session (SESSION_UPDATE) and its
        /// host's endpoints (HOST_ENDPOINT). The password is checked by the client.
        /// </summary>
        static void joinSession(Client client, SessionJoinRequest request)
        {
            Session session = request == null || request.SessionId == null ? null : findSession(request.SessionId.ID);
            if (session == null || session.Data.SessionStarted || request.JoiningPlayer == null || request.JoiningPlayer.PlayerId == null)
            {
                refuse(client, "The session to join is not open.");
                return;
            }
            if (client.Session != session)
            {
                leaveSession(client);
                foreach (Client member in session.Members)
                {
                    send(member, MessageType.PLAYER_JOINED, JsonSerializer.SerializeToString(request.JoiningPlayer));
                }
                client.PlayerId = request.JoiningPlayer.PlayerId;
                session.Data.Players.Add(request.JoiningPlayer);
                session.Members.Add(client);
                client.Session = session;
            }
            send(client, MessageType.SESSION_UPDATE, JsonSerializer.SerializeToString(session.Data));
            sendHostEndPoint(client, session.Host);
            log("  joined session " + session.Data.SessionId + ", " + session.Members.Count + " players");
        }

        /// <summary>
        /// Takes the player out of its session. The last one closes it; otherwise the others get
        /// PLAYER_LEFT and, if the host left, the first guest is promoted (PROMOTE_TO_HOST to all,
        /// HOST_ENDPOINT to the other guests). In a started game the players are connected to each
        /// other, so nobody is told.
        /// </summary>
        static void leaveSession(Client client)
        {
            Session session = client.Session;
            if (session == null) return;
            client.Session = null;
            session.Members.Remove(client);
            session.Data.Players.RemoveAll(p => p.PlayerId != null && p.PlayerId.ID == client.PlayerId.ID);
            log("  " + client + " left session " + session.Data.SessionId);

            if (session.Members.Count == 0)
            {
                s_sessions.Remove(session);
                log("  session " + session.Data.SessionId + " closed, " + s_sessions.Count + " sessions");
                return;
            }
            if (session.Data.SessionStarted) return;

            foreach (Client member in session.Members)
            {
                send(member, MessageType.PLAYER_LEFT, JsonSerializer.SerializeToString(client.PlayerId));
            }
            if (session.Host == client)
            {
                Client newHost = session.Members[0];
                session.Host = newHost;
                session.Data.SessionHost = session.Data.Players.Find(p => p.PlayerId != null && p.PlayerId.ID == newHost.PlayerId.ID) ?? session.Data.SessionHost;
                SessionHostChangeNotification promotion = new SessionHostChangeNotification { NewHostId = newHost.PlayerId, NewHostIPAddress = newHost.PublicEndPoint.Address.GetAddressBytes() };
                foreach (Client member in session.Members)
                {
                    send(member, MessageType.PROMOTE_TO_HOST, JsonSerializer.SerializeToString(promotion));
                    if (member != newHost) sendHostEndPoint(member, newHost);
                }
                log("  " + newHost + " is the new host of session " + session.Data.SessionId);
            }
        }

        /// <summary>
        /// The host's start signal: the session leaves the list, and the host is introduced to every
        /// guest and every guest to every other guest.
        /// </summary>
        static void startSession(Client client)
        {
            Session session = client.Session;
            if (session == null || session.Host != client)
            {
                refuse(client, "Only the host of a session can start it.");
                return;
            }
            session.Data.SessionStarted = true;

            List<Client> guests = session.Members.Where(m => m != client).ToList();
            List<Client[]> pairs = new List<Client[]>();
            foreach (Client guest in guests)
            {
                sendHostEndPoint(guest, client);
                pairs.Add(new[] { client, guest });
            }
            for (int i = 0; i < guests.Count; i++)
            {
                for (int j = i + 1; j < guests.Count; j++) pairs.Add(new[] { guests[i], guests[j] });
            }
            introduce(pairs);
            log("  session " + session.Data.SessionId + " started, " + pairs.Count + " introductions");
        }

        /// <summary>Introduces the requester again to a player of its session that it has not reached.</summary>
        static void reintroduce(Client client, string playerId)
        {
            Client other = client.Session == null ? null : client.Session.Members.Find(m => m != client && m.PlayerId.ID == playerId);
            if (other == null)
            {
                refuse(client, "Player " + playerId + " is not in your session.");
                return;
            }
            // The session host keeps the host's part; between guests the one asked for takes it.
            introduce(new List<Client[]> { client.Session.Host == client ? new[] { client, other } : new[] { other, client } });
        }

        /// <summary>
        /// For each pair (host part, client part): NAT_INTRODUCTION_ATTEMPT_HOST to the first and
        /// NAT_INTRODUCTION_ATTEMPT_CLIENT to the second, each with the other's internal and external
        /// endpoints, the other's ID and its own; then the library's introduction, which makes them
        /// punch towards each other. All the messages go out before the first introduction, so that
        /// each host knows all its guests before any of them connects.
        /// </summary>
        static void introduce(List<Client[]> pairs)
        {
            foreach (Client[] pair in pairs) sendIntroductionAttempt(pair[0], MessageType.NAT_INTRODUCTION_ATTEMPT_HOST, pair[1]);
            foreach (Client[] pair in pairs) sendIntroductionAttempt(pair[1], MessageType.NAT_INTRODUCTION_ATTEMPT_CLIENT, pair[0]);
            foreach (Client[] pair in pairs)
            {
                string token = "introduction-" + (++s_lastIntroduction);
                s_server.Introduce(pair[0].PrivateEndPoint, pair[0].PublicEndPoint, pair[1].PrivateEndPoint, pair[1].PublicEndPoint, token);
                log("  introduced " + pair[0] + " and " + pair[1] + " (" + token + ")");
            }
        }

        static void sendIntroductionAttempt(Client to, MessageType type, Client other)
        {
            NetOutgoingMessage message = s_server.CreateMessage();
            message.Write((byte)type);
            message.Write(other.PrivateEndPoint);
            message.Write(other.PublicEndPoint);
            message.Write(other.PlayerId.ID);
            message.Write(to.PlayerId.ID);
            s_server.SendMessage(message, to.Connection, NetDeliveryMethod.ReliableOrdered);
            log("  -> " + to + ": " + type + " " + other);
        }

        /// <summary>HOST_ENDPOINT: the host's internal and external endpoints and its ID.</summary>
        static void sendHostEndPoint(Client to, Client host)
        {
            NetOutgoingMessage message = s_server.CreateMessage();
            message.Write((byte)MessageType.HOST_ENDPOINT);
            message.Write(host.PrivateEndPoint);
            message.Write(host.PublicEndPoint);
            message.Write(host.PlayerId.ID);
            s_server.SendMessage(message, to.Connection, NetDeliveryMethod.ReliableOrdered);
            log("  -> " + to + ": HOST_ENDPOINT " + host.PrivateEndPoint + " " + host);
        }

        /// <summary>Passes the chat line (JSON SessionChatMessage) to the other players of the session.</summary>
        static void relayChat(Client client, string chatMessage)
        {
            if (client.Session == null)
            {
                refuse(client, "Chat needs a session.");
                return;
            }
            foreach (Client member in client.Session.Members)
            {
                if (member != client) send(member, MessageType.CHAT_MESSAGE, chatMessage);
            }
        }

        static Session findSession(string sessionId)
        {
            return s_sessions.Find(s => s.Data.SessionId.ID == sessionId);
        }

        /// <summary>UNHANDLED_SITUATION: the client logs the reason.</summary>
        static void refuse(Client client, string reason)
        {
            send(client, MessageType.UNHANDLED_SITUATION, reason);
        }

        /// <summary>A lobby message: the type byte, then the contents string.</summary>
        static void send(Client to, MessageType type, string contents)
        {
            NetOutgoingMessage message = s_server.CreateMessage();
            message.Write((byte)type);
            message.Write(contents);
            s_server.SendMessage(message, to.Connection, NetDeliveryMethod.ReliableOrdered);
            log("  -> " + to + ": " + type + " " + contents);
        }

        static void log(string line)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
        }
    }
}
