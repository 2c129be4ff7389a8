using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the lobby's messages (errors and notices from the network code) one at a time in the label tagged
/// LobbyErrorMessage, and finds the current scene's player list and lobby chat for the network code. It is no
/// MonoBehaviour: GameSettingsDataInit ticks it in the menu scenes and GameManager in the game scene.
/// </summary>
public class LobbyMessageHandler
{
	private const string MESSAGE_LABEL_TAG = "LobbyErrorMessage";
	private const string LOBBY_CHAT_TAG = "LobbyChat";
	private const string GAME_SCENE = "GameScene";

	/// <summary>
	/// Seconds each message stays on the label.
	/// </summary>
	private const float MESSAGE_DURATION = 3.0f;

	private static LobbyMessageHandler s_currentHandler;

	private Queue<string> m_messages = new Queue<string>();
	private UILabel m_messageLabel;
	private float m_messageTimer;

	public static LobbyMessageHandler GetCurrentLobbyErrorMessageHandler
	{
		get
		{
			if (s_currentHandler == null)
			{
				s_currentHandler = new LobbyMessageHandler();
			}
			return s_currentHandler;
		}
	}

	/// <summary>
	/// Called as a menu or lobby scene starts: messages still waiting from the previous scene are dropped.
	/// </summary>
	public void Initialize()
	{
		m_messages.Clear();
		m_messageTimer = 0.0f;
		m_messageLabel = null;
	}

	/// <summary>
	/// Clears a message whose time is up and shows the next one.
	/// </summary>
	public void Update()
	{
		if (m_messageTimer > 0.0f)
		{
			m_messageTimer -= Time.deltaTime;
			if (m_messageTimer > 0.0f)
			{
				return;
			}
			if (m_messageLabel != null)
			{
				m_messageLabel.text = string.Empty;
			}
		}

		if (m_messages.Count > 0)
		{
			showMessage(m_messages.Dequeue());
		}
	}

	/// <summary>
	/// Queues a message for the player; it is also logged.
	/// </summary>
	public void SendMessage(string message)
	{
		Debug.Log(message);
		m_messages.Enqueue(message);
	}

	public void ServerConnectionTimedOut()
	{
		SendMessage("Lost the connection to the server.");
	}

	public bool isIngame()
	{
		return Application.loadedLevelName == GAME_SCENE;
	}

	/// <summary>
	/// The player list of the current lobby scene, null in a scene without one.
	/// </summary>
	public PlayerListUpdate GetCurrentPlayerListUpdater()
	{
		return (PlayerListUpdate)Object.FindObjectOfType(typeof(PlayerListUpdate));
	}

	/// <summary>
	/// The chat of the current lobby scene, null in a scene without one.
	/// </summary>
	public LobbyChat GetCurrentLobbyChat()
	{
		GameObject chat = GameObject.FindGameObjectWithTag(LOBBY_CHAT_TAG);
		if (chat == null)
		{
			return null;
		}
		return chat.GetComponent<LobbyChat>();
	}

	/// <summary>
	/// In a scene without a message label the message is only logged.
	/// </summary>
	private void showMessage(string message)
	{
		if (m_messageLabel == null)
		{
			GameObject labelObject = GameObject.FindGameObjectWithTag(MESSAGE_LABEL_TAG);
			if (labelObject != null)
			{
				m_messageLabel = labelObject.GetComponent<UILabel>();
			}
		}
		if (m_messageLabel != null)
		{
			m_messageLabel.text = message;
		}
		m_messageTimer = MESSAGE_DURATION;
	}
}
