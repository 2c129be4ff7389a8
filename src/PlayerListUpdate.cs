/*
 * Shows the session's players as NGUI labels in a lobby scene. Awake fetches the SessionLobby from
 * the tagged transition storage and logs which lookup failed. Every half second Update re-reads
 * the session's players and adds a label for each one not yet in the dictionary.
 * PlayerConnectionEstablish colours those labels as connection reports arrive. Joins, leaves and
 * connection results are posted to the lobby chat and the lobby message handler.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

public class PlayerListUpdate : MonoBehaviour
{
	private SessionLobby m_lobby;
	/// <summary>
	/// These strings are compared with the loaded scene name in Start to pick the join or host
	/// greeting.
	/// </summary>
	private string OnlineGuestLobby = "OnlineGuestLobby";
	private string OnlineHostLobby = "OnlineHostLobby";
	public GameObject playerNameLabel;
	public Color PlayerJoined;
	public Color PlayerLeft;
	public Color ErrorColor;
	private List<MultiplayerPlayer> m_playerList;
	/// <summary>
	/// The dictionary maps each player object to its label and decides whether Update still needs
	/// to add that player.
	/// </summary>
	private Dictionary<MultiplayerPlayer, GameObject> m_playerDictionary;
	private MultiplayerPlayer m_localPlayer; 

	/// <summary>
	/// This counter goes up once for each successful connection report and is never lowered or
	/// reset.
	/// </summary>
	private int playerConnected;

	private float m_timer;
	/// <summary>
	/// The gap is in seconds, and Update adds Time.deltaTime to m_timer.
	/// </summary>
	private float m_updateGap = 0.5f;

	void Awake()
	{
		m_lobby = null;
		GameObject _transitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		if(_transitionStorage != null)
		{
			SceneTransitionStorage _storageScript = _transitionStorage.GetComponent<SceneTransitionStorage>();
			if(_storageScript != null)
			{
				m_lobby = _storageScript.SessionLobby;
			}
			else
			{
				Debug.LogError("_storageScript is null.");
			}
		}
		if(m_lobby == null)
		{
			Debug.LogError("m_lobby is null.");
			if(_transitionStorage == null)
			{
				Debug.LogError("_transitionStorage is null.");
			}
		}
	}

	void Start()
	{
		m_playerList = new List<MultiplayerPlayer>();
		m_playerDictionary = new Dictionary<MultiplayerPlayer, GameObject>();
		// Start dereferences m_lobby, so it throws if Awake could not find the lobby.
		m_localPlayer = m_lobby.LocalPlayer;

		if(Application.loadedLevelName.Equals(OnlineGuestLobby))
		{
			sendLobbyMessage("Joined a new session.");
			sendSystemMessageToChat(m_localPlayer, Color.white, "Joined a new session");
		}
		else if(Application.loadedLevelName.Equals(OnlineHostLobby))
		{
			sendLobbyMessage("Hosting a new session.");
			sendSystemMessageToChat(m_localPlayer, Color.white, "Hosting a new session");
		}
	}

	/// <summary>
	/// Only players present in both m_playerList and the dictionary are recoloured; a report for
	/// any other id changes no label.
	/// </summary>
	public void PlayerConnectionEstablish(Identifier playerId, bool connected)
	{
		for(int i = 0; i < m_playerList.Count; i++)
		{
			if(m_playerList[i].PlayerId.Equals(playerId) && m_playerDictionary.ContainsKey(m_playerList[i]))
			{
				if(connected)
				{
					m_playerDictionary[m_playerList[i]].GetComponent<UILabel>().color = Color.green;
					sendLobbyMessage("Connection established to " + m_playerList[i].PlayerName);
					playerConnected++;
				}
				else
				{
					m_playerDictionary[m_playerList[i]].GetComponent<UILabel>().color = Color.red;
					sendLobbyMessage("Couldn't establish connection to " + m_playerList[i].PlayerName);
				}
			}
		}
		// This runs after every report, success or failure. For example, with 3 players and two
		// successful reports, 2 equals 3 - 1, so the local player's label turns green. A repeated
		// success report for the same player also counts toward that total.
		if(playerConnected == m_playerList.Count-1)
		{
			foreach(KeyValuePair<MultiplayerPlayer, GameObject> _pair in m_playerDictionary)
			{
				if(_pair.Key.PlayerId.Equals(m_localPlayer.PlayerId))
				{
					if(_pair.Value.GetComponent<UILabel>() != null)
					{
						_pair.Value.GetComponent<UILabel>().color = Color.green;
					}
				}
			}
		}
	}

	public void AddPlayerToList(MultiplayerPlayer player, int placement)
	{
		sendSystemMessageToChat(player, PlayerJoined, player.PlayerName + " has joined the session");
		GameObject _playerObject = AddPlayerPrefabToList(player, placement);
		// Dictionary.Add throws if the player is already a key; Update avoids this by checking
		// ContainsKey first.
		m_playerDictionary.Add(player, _playerObject);

	}

	public void RemovePlayerFromList(Identifier playerId)
	{
		// This placeholder is used only when no entry's id matches; if several entries match, the
		// last one visited is removed.
		MultiplayerPlayer _removedPlayer = new MultiplayerPlayer();

		foreach(KeyValuePair<MultiplayerPlayer, GameObject> _pair in m_playerDictionary)
		{
			if(_pair.Key.PlayerId.Equals(playerId))
			{
				_removedPlayer = _pair.Key;
			}
		}
		GameObject _result;
		m_playerDictionary.TryGetValue(_removedPlayer, out _result);
		m_playerDictionary.Remove(_removedPlayer);
			
		sendSystemMessageToChat(_removedPlayer, PlayerLeft, _removedPlayer.PlayerName + " has left the session");

		NGUITools.Destroy(_result);
	}

	public Identifier GetLocalPlayerIdentifier()
	{
		// The cached local player is refreshed from the lobby on each call.
		m_localPlayer = m_lobby.LocalPlayer;
		return m_localPlayer.PlayerId;
	}

	public MultiplayerPlayer GetLocalPlayer()
	{
		m_localPlayer = m_lobby.LocalPlayer;
		return m_localPlayer;
	}
	
	public MultiplayerPlayer GetHostPlayer()
	{
		return m_lobby.Session.SessionHost;
	}
	
	void Update()
	{
		// The timer is reset to 0 rather than reduced by the gap, so any overshoot past 0.5 s is
		// discarded.
		m_timer = m_timer + 1 * Time.deltaTime;
		if(m_timer >= m_updateGap)
		{
			m_timer = 0;
			// m_playerList is replaced by the session's list, and PlayerConnectionEstablish and
			// the connected count use this latest list.
			m_playerList = m_lobby.Session.Players;
			for(int i = 0; i < m_playerList.Count; i++)
			{
				if(!m_playerDictionary.ContainsKey(m_playerList[i]))
				{
					// The player's index in the session list becomes the label's position
					// argument.
					AddPlayerToList(m_playerList[i],i);
				}
			}
		}
	}
	
	GameObject AddPlayerPrefabToList(MultiplayerPlayer player, int place)
	{
		// The label is added as a child of this object, and Reposition requires a UIGrid component
		// on the same object.
		GameObject _playerObject = NGUITools.AddChild(gameObject, playerNameLabel);
		_playerObject.GetComponent<UILabel>().text = player.PlayerName;
		_playerObject.transform.localScale = new Vector3(20,20,1);
		// Naming the label by its index is the only use of the position argument.
		_playerObject.name = place.ToString();
		gameObject.GetComponent<UIGrid>().Reposition();

		return _playerObject;
	}
	
	private void sendSystemMessageToChat(MultiplayerPlayer player, Color color, string message)
	{
		ChatMessage _message = new ChatMessage(player.PlayerName, color, message, true);
		// A system message is added only when a current lobby chat exists; otherwise it is
		// dropped.
		if(LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.GetCurrentLobbyChat() != null)
		{
			LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.GetCurrentLobbyChat().AddMessageToList(_message);
		}
	}
	private void sendLobbyMessage(string text)
	{
		LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.SendMessage(text);
	}
	private void Clear()
	{
		foreach (Transform child in transform)
		{
			// Every child object is destroyed, including the player labels this component added.
			Destroy (child.gameObject);
		}
	}
}
