/*
 * Connects a MainLobby held in m_lobby to the lobby UI and re-raises its notifications as
 * GameSession events for NewSessionOpened, SessionClosed and SessionStarted. m_lobby is not
 * assigned here, so a subclass has to set it and subscribe the handle methods before Start runs;
 * MainOnlineLobbyGUI does this in Awake. Start replays the sessions already known, and Update
 * drives the lobby connection each frame. HostGame and JoinGame read the player name, session name
 * and password from the assigned components.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

public class MainLobbyGUI : MonoBehaviour
{
	public SessionName SessionName;
	public SessionPlayerName PlayerName;
	public SessionPassword SessionPassword;
	public GameObject TransitionStoragePrefab;
	
	protected MainLobby m_lobby;
	
	/// <summary>
	/// The public event forwards to a private event, so subclasses cannot invoke it directly and
	/// use the protected raise helpers instead.
	/// </summary>
	public event SessionEventHandler NewSessionOpened
	{
		add { OnNewSessionOpened += value; }
		remove { OnNewSessionOpened -= value; }
	}
	private event SessionEventHandler OnNewSessionOpened;
	
	public event SessionEventHandler SessionClosed
	{
		add { OnSessionClosed += value; }
		remove { OnSessionClosed -= value; }
	}
	private event SessionEventHandler OnSessionClosed;
	
	public event SessionEventHandler SessionStarted
	{
		add { OnSessionStarted += value; }
		remove { OnSessionStarted -= value; }
	}
	private event SessionEventHandler OnSessionStarted;
	
	void Start()
	{
		// Subscribers added before Start receive one opened event for each session already listed,
		// so the UI can show sessions that arrived before it started listening.
		List<GameSession> sessions = m_lobby.AvailableSessions;
		foreach (GameSession session in sessions)
		{
			if (OnNewSessionOpened != null)
			{
				OnNewSessionOpened(session);
			}
		}
	}
	
	protected void unsubscribeFromEvents()
	{
		// Each delegate built here equals the one added earlier because it has the same target and
		// method, so -= removes the existing subscription.
		m_lobby.NewSessionOpened -= new MultiplayerLobbyEventHandler(this.handleNewSessionLobby);
		m_lobby.SessionStarted -= new MultiplayerLobbyEventHandler(this.handleSessionStarting);
		m_lobby.SessionClosed -= new MultiplayerLobbyEventHandler(this.handleSessionClosing);
	}
	
	protected void handleNewSessionLobby(SessionLobby lobby)
	{
		if (OnNewSessionOpened != null)
		{
			OnNewSessionOpened(lobby.Session);
		}
	}
	
	protected void raiseSessionOpenedEvent(GameSession newSession)
	{
		if (OnNewSessionOpened != null)
		{
			OnNewSessionOpened(newSession);
		}
	}
		
	protected void handleSessionStarting(SessionLobby lobby)
	{
		if (OnSessionStarted != null)
		{
			OnSessionStarted(lobby.Session);
		}
	}
		
	protected void handleSessionClosing(SessionLobby lobby)
	{
		raiseSessionClosedEvent(lobby.Session);
	}
	
	protected void raiseSessionClosedEvent(GameSession session)
	{
		if (OnSessionClosed != null)
		{
			OnSessionClosed(session);
		}
	}
	
	public SessionLobby HostGame(string playerName, string sessionName, string sessionPassword)
	{
		string text;
		// With no SessionPassword component assigned, the session is hosted with an empty
		// password.
		if (SessionPassword != null)
		{
			text = SessionPassword.GetSessionPassword();
		}
		else
		{
			text = string.Empty;
		}
		// The method's string parameters are not used. PlayerName and SessionName must be
		// assigned, or this line throws.
		return m_lobby.HostSession(PlayerName.GetPlayerName(), SessionName.GetSessionName(), text);
	}
	
	public SessionLobby JoinGame(Identifier sessionId, string playerNames)
	{
		// The player name comes from the PlayerName component, not from playerNames.
		return m_lobby.JoinSession(sessionId, PlayerName.GetPlayerName());
	}
	
	public void Refresh()
	{
		m_lobby.RequestAvailableSessions();
	}
	
	void Update()
	{
		// The lobby gets the frame time each frame, so MaintainConnection's timing work depends on
		// Update running.
		m_lobby.MaintainConnection(Time.deltaTime);
	}
	
	public void Close()
	{
		m_lobby.Shutdown();
	}
}
