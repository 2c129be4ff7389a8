using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

/// <summary>
/// The chat of an online session lobby, on the object tagged LobbyChat. Lines are shown in
/// ChatLog, newest last; a submitted line is sent through the lobby GUI of the scene (host or
/// guest, whichever is set) and shown here at once, since the server does not echo it back.
/// </summary>
public class LobbyChat : MonoBehaviour
{
	public UIInput ChatInput;
	public UILabel ChatLog;
	public int MaxLines = 12;
	
	public OnlineHostLobbyGUI HostLobbyGUI;
	public OnlineGuestLobbyGUI GuestLobbyGUI;
	
	private List<string> m_lines = new List<string>();
	
	public void AddMessageToList(ChatMessage message)
	{
		// NGUI colour codes: [rrggbb] starts a colour, [-] ends it.
		string line = "[" + toHex(message.PlayerColor) + "]";
		if (message.IsSystemMessage)
		{
			line += message.Message;
		}
		else
		{
			line += message.PlayerName + ": " + message.Message;
		}
		line += "[-]";
		
		m_lines.Add(line);
		if (m_lines.Count > MaxLines)
		{
			m_lines.RemoveAt(0);
		}
		ChatLog.text = string.Join("\n", m_lines.ToArray());
	}
	
	public void CancelChatWriting()
	{
		ChatInput.text = string.Empty;
		ChatInput.selected = false;
	}
	
	/// <summary>
	/// Sent by the ChatInput when the player presses enter.
	/// </summary>
	void OnSubmit()
	{
		string text = ChatInput.text.Trim();
		if (text == string.Empty)
		{
			return;
		}
		
		if (HostLobbyGUI != null)
		{
			HostLobbyGUI.sendChatMessageToServer(text);
		}
		else if (GuestLobbyGUI != null)
		{
			GuestLobbyGUI.sendChatMessageToServer(text);
		}
		
		PlayerListUpdate listUpdate = LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.GetCurrentPlayerListUpdater();
		if (listUpdate != null)
		{
			MultiplayerPlayer localPlayer = listUpdate.GetLocalPlayer();
			// The same colours the receivers use: the host orange, everyone else near-white.
			Color color = new Color(245.0f / 255.0f, 245.0f / 255.0f, 245.0f / 255.0f);
			if (localPlayer.PlayerId == listUpdate.GetHostPlayer().PlayerId)
			{
				color = new Color(1.0f, 0.466666675f, 0.0509803928f);
			}
			AddMessageToList(new ChatMessage(localPlayer.PlayerName, color, text, false));
		}
		
		ChatInput.text = string.Empty;
	}
	
	private string toHex(Color color)
	{
		int r = Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255f);
		int g = Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255f);
		int b = Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255f);
		return r.ToString("x2") + g.ToString("x2") + b.ToString("x2");
	}
}
