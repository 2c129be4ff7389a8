// Stand-in for the game's online master server (see README): the message type bytes and the JSON
// shapes of the lobby messages, as the client writes and reads them (src/Interplanetary/Internal:
// MessageType.cs, SessionData.cs, SessionJoinRequest.cs, ...). Written out here so that the server
// does not link the game; ServiceStack.Text gives the same JSON as the client's classes.
using System.Collections.Generic;

namespace MasterServer
{
    /// <summary>The bytes of the client's MessageType that the server reads or writes.</summary>
    public enum MessageType : byte
    {
        SESSIONS_LIST_REQUEST = 1,
        HOST_SESSION = 2,
        JOIN_SESSION = 3,
        LEAVE_SESSION = 4,
        START_GAME = 5,
        SESSIONS_LIST = 6,
        PLAYER_JOINED = 7,
        PLAYER_LEFT = 8,
        SESSION_ID = 9,
        SESSION_UPDATE = 11,
        PROMOTE_TO_HOST = 15,
        NAT_INTRODUCTION_ATTEMPT_HOST = 17,
        NAT_INTRODUCTION_ATTEMPT_CLIENT = 18,
        NAT_INTRODUCTION_REQUEST = 19,
        HOST_ENDPOINT = 21,
        UNHANDLED_SITUATION = 24,
        CHAT_MESSAGE = 41,
        READY_TO_HOST_CONFIRM = 51,
    }

    /// <summary>{"ID":"..."}</summary>
    public class Identifier
    {
        public string ID { get; set; }

        public override string ToString() { return ID; }
    }

    public class MultiplayerPlayer
    {
        public string PlayerName { get; set; }
        public Identifier PlayerId { get; set; }
        public string GameVersion { get; set; }
        public string SessionPassword { get; set; }
    }

    public class SessionData
    {
        public MultiplayerPlayer SessionHost { get; set; }
        public string SessionName { get; set; }
        public string SessionPassword { get; set; }
        public string GameVersion { get; set; }
        public Identifier SessionId { get; set; }
        public List<MultiplayerPlayer> Players { get; set; }
        public bool SessionStarted { get; set; }
    }

    public class GameSession
    {
        public SessionData SessionData { get; set; }
    }

    /// <summary>The "session_list" part of a SESSIONS_LIST answer.</summary>
    public class SessionCollection
    {
        public List<GameSession> Sessions { get; set; }
    }

    public class SessionJoinRequest
    {
        public Identifier SessionId { get; set; }
        public MultiplayerPlayer JoiningPlayer { get; set; }
    }

    public class SessionLeaveNotification
    {
        public Identifier PlayerId { get; set; }
        public Identifier SessionId { get; set; }
    }

    /// <summary>PROMOTE_TO_HOST: the new host and its address bytes.</summary>
    public class SessionHostChangeNotification
    {
        public Identifier NewHostId { get; set; }
        public byte[] NewHostIPAddress { get; set; }
    }
}
