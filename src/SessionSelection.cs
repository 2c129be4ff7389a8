using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

/// <summary>
/// The session list of a lobby browser: one SessionSelector row per session the MainLobbyGUI
/// reports, and the one the player clicked last. Rows are children of this object, laid out by
/// the UIGrid on it.
/// </summary>
public class SessionSelection : MonoBehaviour
{
	public MainLobbyGUI MainLobbyGUI;
	public GameObject SessionSelectorPrefab;
	public Color SelectedColor = Color.green;
	public Color UnselectedColor = Color.white;
	
	private Dictionary<Identifier, SessionSelector> m_selectors = new Dictionary<Identifier, SessionSelector>();
	
	public Identifier SelectedSessionId { get; private set; }
	
	/// <summary>
	/// Subscribes before MainLobbyGUI.Start, which reports the sessions already known.
	/// </summary>
	void Awake()
	{
		SelectedSessionId = NetworkingConstants.UNINITIALIZED_SESSION_ID;
		
		MainLobbyGUI.NewSessionOpened += addSession;
		MainLobbyGUI.SessionClosed += removeSession;
		MainLobbyGUI.SessionStarted += removeSession;
	}
	
	void OnDestroy()
	{
		MainLobbyGUI.NewSessionOpened -= addSession;
		MainLobbyGUI.SessionClosed -= removeSession;
		MainLobbyGUI.SessionStarted -= removeSession;
	}
	
	/// <summary>
	/// Null when no row has that session ID.
	/// </summary>
	public SessionSelector GetSelectedSessionSelector(Identifier sessionId)
	{
		SessionSelector selector = null;
		m_selectors.TryGetValue(sessionId, out selector);
		return selector;
	}
	
	public void SelectSession(Identifier sessionId)
	{
		SelectedSessionId = sessionId;
		foreach (KeyValuePair<Identifier, SessionSelector> _pair in m_selectors)
		{
			_pair.Value.SetLabelColor(_pair.Key == sessionId ? SelectedColor : UnselectedColor);
		}
	}
	
	/// <summary>
	/// A session already listed gets its row updated instead of a second row.
	/// </summary>
	private void addSession(GameSession session)
	{
		if (session.SessionId == NetworkingConstants.UNINITIALIZED_SESSION_ID)
		{
			return;
		}
		
		SessionSelector selector;
		if (!m_selectors.TryGetValue(session.SessionId, out selector))
		{
			GameObject row = NGUITools.AddChild(gameObject, SessionSelectorPrefab);
			selector = row.GetComponent<SessionSelector>();
			selector.SessionSelected += SelectSession;
			m_selectors.Add(session.SessionId, selector);
		}
		selector.InitSessionSelector(session);
		selector.SetLabelColor(session.SessionId == SelectedSessionId ? SelectedColor : UnselectedColor);
		
		gameObject.GetComponent<UIGrid>().Reposition();
	}
	
	private void removeSession(GameSession session)
	{
		SessionSelector selector;
		if (m_selectors.TryGetValue(session.SessionId, out selector))
		{
			m_selectors.Remove(session.SessionId);
			selector.SessionSelected -= SelectSession;
			NGUITools.Destroy(selector.gameObject);
			gameObject.GetComponent<UIGrid>().Reposition();
		}
		if (session.SessionId == SelectedSessionId)
		{
			SelectedSessionId = NetworkingConstants.UNINITIALIZED_SESSION_ID;
		}
	}
}
