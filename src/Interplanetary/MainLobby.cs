using UnityEngine;
using System.Collections.Generic;
using Interplanetary.Internal;

namespace Interplanetary
{
	/// <summary>
	/// All data and operations for a game's lobby.
	/// The lobby is responsible for listing available sessions and to set up networking between players of a session.
	/// To start hosting a session or join one of the available sessions, this class is used to connect players to each other.
	/// Once the lobby decides that all players of a session are connected, it hands off the game control to the supplied GameEngine, which in return creates a Game.
	/// </summary>
	public abstract class MainLobby
	{

		/// <summary>
		/// Version string handed to the session list in the constructor.
		/// </summary>
		protected string m_gameVersion;

		protected ClientSessions m_availableSessions;

		public abstract void Connect();

		public abstract void Shutdown();

		public abstract SessionLobby HostSession(string hostName, string sessionName, string sessionPassword);

		public abstract SessionLobby HostSession(GameSession guestSession, MultiplayerPlayer hostPlayer, GuestLobbyConnection guestConnection);

		public abstract SessionLobby JoinSession(Identifier sessionId, string playerName);

		public abstract void RequestAvailableSessions();

		/// <summary>
		/// Keeps the connection to the lobby server alive. If the function returns false the lobby can be assumed to be no longer operational.
		/// The lobby class will take care of removing outdated sessions.
		/// </summary>
		/// <param name="deltaTime">Amount of time [s] passed since the last call.</param>
		/// <returns>True if the connection is still alive.</returns>
		public abstract bool MaintainConnection(float deltaTime);

		/// <summary>
		/// The available session list is created with the game version, before any subclass
		/// connects.
		/// </summary>
		public MainLobby(string gameVersion)
		{
            m_gameVersion = gameVersion;
			m_availableSessions = new ClientSessions(gameVersion);
		}

		#region Event Handling and Raising

		/// <summary>
		/// Private backing events. Subscribers use the public add/remove wrappers, and only this
		/// class and subclasses raise them through the protected methods below.
		/// </summary>
		private event NetworkEventHandler OnSessionListUpdate;
		private event NetworkEventHandler OnSessionListCleared;
		private event MultiplayerLobbyEventHandler OnNewSessionOpened;
		private event MultiplayerLobbyEventHandler OnSessionStarted;
		private event MultiplayerLobbyEventHandler OnSessionClosed;

		public event NetworkEventHandler SessionListUpdated
		{
			add{OnSessionListUpdate += value;}
			remove{OnSessionListUpdate -= value;}
		}

		public event NetworkEventHandler SessionListCleared
		{
			add{OnSessionListCleared += value;}
			remove{OnSessionListCleared -= value;}
		}

		public event MultiplayerLobbyEventHandler NewSessionOpened
		{
			add{OnNewSessionOpened += value;}
			remove{OnNewSessionOpened -= value;}
		}

		public event MultiplayerLobbyEventHandler SessionStarted
		{
			add{OnSessionStarted += value;}
			remove{OnSessionStarted -= value;}
		}

		public event MultiplayerLobbyEventHandler SessionClosed
		{
			add{OnSessionClosed += value;}
			remove{OnSessionClosed -= value;}
		}

		/// <summary>
		/// Exposes the session list held by ClientSessions.
		/// </summary>
		public List<GameSession> AvailableSessions
		{
			get { return m_availableSessions.Sessions; }
		}

		/// <summary>
		/// The null checks are needed because an event with no subscribers is null, and invoking it
		/// would throw.
		/// </summary>
		protected void refreshSessionList()
		{
			if (OnSessionListUpdate != null)
				OnSessionListUpdate();
		}

		protected void clearSessionList()
		{
			if(OnSessionListCleared != null)
				OnSessionListCleared();
		}
			
		protected void openNewLobby(SessionLobby lobby)
		{
			if(OnNewSessionOpened != null)
				OnNewSessionOpened(lobby);
		}

		protected void raiseGameStartedEvent(SessionLobby lobby)
		{
			if(OnSessionStarted != null)
				OnSessionStarted(lobby);
		}

		protected void closeLobby(SessionLobby lobby)
		{
			if (OnSessionClosed != null)
				OnSessionClosed(lobby);
		}

		#endregion
	}
}
