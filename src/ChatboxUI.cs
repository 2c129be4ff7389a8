using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-game chat of a network game: a box that slides open and closed, the message log, the input line, and
/// an icon per player showing whether the player has ended the turn or has left. Made by GFXElementScript.
/// </summary>
public class ChatboxUI : MonoBehaviour {

	public UIInput ChatInput;
	public UILabel ChatLog;
	public int MaxLines = 10;

	public ChatboxToggle ToggleButton;
	public GameObject NewMessageIcon;

	public GameObject PlayerIconPrefab;
	public GameObject PlayerIconParent;
	public float PlayerIconGap = 20.0f;

	/// <summary>
	/// How far the box moves from its closed place when it opens.
	/// </summary>
	public Vector3 OpenOffset = new Vector3(0, 200, 0);

	private List<string> m_lines = new List<string>();
	private Dictionary<string, ChatboxPlayerIcon> m_playerIcons = new Dictionary<string, ChatboxPlayerIcon>();
	private Vector3 m_closedPosition;
	private bool m_isOpen = false;
	private bool m_enableChatLate = false;

	void Start () {
		m_closedPosition = transform.localPosition;
		NewMessageIcon.SetActive(false);
	}

	/// <summary>
	/// Writing starts after the frame's updates, so the key that opened the chat is not read by the input line
	/// as a submit.
	/// </summary>
	void LateUpdate () {
		if(m_enableChatLate){
			m_enableChatLate = false;
			ChatInput.selected = true;
			GameManager.GetCurrentGameManager.IsWritingChatMessage(true);
		}
	}

	public void TogglePosition(){
		m_isOpen = !m_isOpen;
		transform.localPosition = m_isOpen ? m_closedPosition + OpenOffset : m_closedPosition;
		ToggleButton.ChatIconToggle(m_isOpen);
		if(m_isOpen){
			NewMessageIcon.SetActive(false);
		}
	}

	public bool GetChatState(){
		return m_isOpen;
	}

	/// <summary>
	/// Opens the box if needed and starts writing a message.
	/// </summary>
	public void LateChatEnable(){
		if(!m_isOpen){
			TogglePosition();
		}
		m_enableChatLate = true;
	}

	/// <summary>
	/// The chat key while writing: sends the message, or stops writing if there is nothing to send.
	/// </summary>
	public void CheckMessage(){
		if(ChatInput.text.Trim() != string.Empty){
			OnSubmit();
		}
		else{
			CancelMessageWriting();
		}
	}

	/// <summary>
	/// Sends the written message to every player; the own copy comes back through GameManager.
	/// </summary>
	public void OnSubmit(){
		string message = ChatInput.text.Trim();
		if(message != string.Empty){
			GameManager.GetCurrentGameManager.NetworkSendChatMessage(message, false);
		}
		CancelMessageWriting();
	}

	public void CancelMessageWriting(){
		ChatInput.text = string.Empty;
		ChatInput.selected = false;
		GameManager.GetCurrentGameManager.IsWritingChatMessage(false);
	}

	public void AddChatIconToPlayer(string playerName, Color playerColor, int playerIndex){
		GameObject icon = NGUITools.AddChild(PlayerIconParent, PlayerIconPrefab);
		icon.transform.localPosition = new Vector3(PlayerIconGap * playerIndex, 0, 0);
		ChatboxPlayerIcon iconScript = icon.GetComponent<ChatboxPlayerIcon>();
		iconScript.SetPlayerInformation(playerColor, playerName);
		m_playerIcons[playerName] = iconScript;
	}

	/// <summary>
	/// At a round start nobody has ended the turn yet.
	/// </summary>
	public void ResetPlayerChatStates(){
		foreach (ChatboxPlayerIcon icon in m_playerIcons.Values) {
			icon.SetPlayerTurnStatus(false);
		}
	}

	/// <summary>
	/// A system message carries one of the ChatSystemMessages keys; it updates the sender's icon and is written
	/// out as a sentence. A player's message arriving while the box is closed lights the new message icon.
	/// </summary>
	public void AddMessageToList(ChatMessage message){
		string text = message.PlayerName + ": " + message.Message;
		if(message.IsSystemMessage){
			text = systemMessageText(message);
		}
		else if(!m_isOpen){
			NewMessageIcon.SetActive(true);
		}

		Color color = message.PlayerColor;
		m_lines.Add("[" + toHex(color) + "]" + text + "[-]");
		if(m_lines.Count > MaxLines){
			m_lines.RemoveAt(0);
		}
		ChatLog.text = string.Join("\n", m_lines.ToArray());
	}

	private string systemMessageText(ChatMessage message){
		ChatboxPlayerIcon icon = null;
		m_playerIcons.TryGetValue(message.PlayerName, out icon);

		switch(message.Message){
		case ChatSystemMessages.CHAT_PLAYER_EOT:
			if(icon != null) icon.SetPlayerTurnStatus(true);
			return message.PlayerName + " ended the turn.";
		case ChatSystemMessages.CHAT_PLAYER_DEFEAT:
			if(icon != null) icon.SetPlayerConnectionStatus(false);
			return message.PlayerName + " was defeated.";
		case ChatSystemMessages.CHAT_PLAYER_DISCONNECT:
			if(icon != null) icon.SetPlayerConnectionStatus(false);
			return message.PlayerName + " left the game.";
		case ChatSystemMessages.CHAT_PLAYER_SURRENDER:
			if(icon != null) icon.SetPlayerConnectionStatus(false);
			return message.PlayerName + " surrendered.";
		default:
			return message.Message;
		}
	}

	// NGUI colour code: [rrggbb] starts a colour, [-] ends it.
	private string toHex(Color color){
		int r = Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255f);
		int g = Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255f);
		int b = Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255f);
		return r.ToString("x2") + g.ToString("x2") + b.ToString("x2");
	}
}
