using System.Collections.Generic;

namespace Interplanetary
{
    /// <summary>
    /// The sessions a main lobby knows about: the ones found on the network or listed by the lobby
    /// server, and the one hosted here.
    /// </summary>
    public class ClientSessions
    {
        private string m_gameVersion;

        public ClientSessions(string gameVersion)
        {
            m_gameVersion = gameVersion;
            Sessions = new List<GameSession>();
        }

        public List<GameSession> Sessions { get; private set; }

        /// <summary>
        /// Creates a session of this game version with the host as its first player, and lists it.
        /// Its ID stays uninitialized until the caller assigns one.
        /// </summary>
        public GameSession CreateNewSession(MultiplayerPlayer host, string sessionName, string sessionPassword)
        {
            GameSession session = new GameSession(host, sessionName, sessionPassword, m_gameVersion);
            Sessions.Add(session);
            return session;
        }

        /// <summary>
        /// Lists a session made elsewhere. A listed session with the same ID is replaced by it.
        /// </summary>
        public void AddExistingSession(GameSession session)
        {
            RemoveSession(session.SessionId);
            Sessions.Add(session);
        }

        public void RemoveSession(Identifier sessionId)
        {
            Sessions.RemoveAll(_session => _session.SessionId == sessionId);
        }

        public void RemoveAllSessions()
        {
            Sessions.Clear();
        }

        /// <summary>
        /// Never returns null: when no session has the ID, an empty session with an uninitialized ID
        /// is returned, so callers can compare SessionId.
        /// </summary>
        public GameSession FindSession(Identifier sessionId)
        {
            GameSession session = Sessions.Find(_session => _session.SessionId == sessionId);
            if (session == null)
            {
                session = new GameSession();
            }
            return session;
        }
    }
}
