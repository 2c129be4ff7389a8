using UnityEngine;
using Interplanetary;

/// <summary>
/// One row of the session list: shows a session and selects it when clicked. Set up by
/// SessionSelection through InitSessionSelector.
/// </summary>
public class SessionSelector : MonoBehaviour
{
	private GameSession m_session;
	
	public event SessionSelectionHandler SessionSelected;
	
	public void InitSessionSelector(GameSession session)
	{
		m_session = session;
		
		// The row is named after the session, so it can be told apart and clicked by name.
		gameObject.name = session.SessionName;
		string text = session.SessionName + " - " + session.SessionHost.PlayerName + " (" + session.Players.Count + ")";
		if (IsPasswordProtected())
		{
			text += " [password]";
		}
		GetComponentInChildren<UILabel>().text = text;
	}
	
	public void SetLabelColor(Color color)
	{
		GetComponentInChildren<UILabel>().color = color;
	}
	
	public bool IsPasswordProtected()
	{
		return !string.IsNullOrEmpty(m_session.SessionPassword);
	}
	
	/// <summary>
	/// The session's password travels with the session data, so it is checked here.
	/// </summary>
	public bool CheckPassword(string password)
	{
		return m_session.SessionPassword == password;
	}
	
	void OnClick()
	{
		if (SessionSelected != null)
		{
			SessionSelected(m_session.SessionId);
		}
	}
}
