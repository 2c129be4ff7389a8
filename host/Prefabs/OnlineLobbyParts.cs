// Parts of the online lobby scenes (OnlineMainLobby, OnlineHostLobby, OnlineGuestLobby): the text
// fields, the transition storage template, the session lobby's player list and chat, and the label
// that shows the lobby's messages.
using UnityEngine;

namespace GameHost.Prefabs
{
	public static class OnlineLobbyParts
	{
		// A text field: a UIInput showing its text on a "Label" child, with a collider; `type NAME TEXT` submits to it.
		public static GameObject Field(GameObject parent, string name, Vector3 localPosition, out UILabel label)
		{
			GameObject go = Kit.Obj(name, parent);
			go.transform.localPosition = localPosition;
			label = Kit.Label(go, "Label", "");
			go.AddComponent<UIInput>().label = label;
			go.AddComponent<BoxCollider>().size = new Vector3(300f, 40f, 0f);
			return go;
		}

		// A button that NetworkStatus or a leave script greys out: a UIButton on Kit's button.
		public static GameObject Button(GameObject parent, string name, string text, Vector3 localPosition)
		{
			GameObject go = Kit.Button(parent, name, text, localPosition);
			go.AddComponent<UIButton>();
			return go;
		}

		public static GameObject TransitionStoragePrefab()
		{
			GameObject storage = Kit.Prefab("LobbyTransitionStorage", "LobbyTransitionStorage");
			storage.AddComponent<SceneTransitionStorage>();
			return storage;
		}

		// The label tagged LobbyErrorMessage, where LobbyMessageHandler shows one message at a time.
		public static void MessageLabel(GameObject panel)
		{
			Kit.Label(panel, "LobbyMessage", "").gameObject.tag = "LobbyErrorMessage";
		}

		// PlayerListUpdate: one label per player of the session, under a grid on the same object.
		public static void PlayerList(GameObject panel)
		{
			GameObject list = Kit.Obj("PlayerList", panel);
			list.transform.localPosition = new Vector3(-400f, 200f, 0f);
			UIGrid grid = list.AddComponent<UIGrid>();
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.cellHeight = 30f;
			GameObject name = Kit.Prefab("PlayerNameLabel");
			name.AddComponent<UILabel>();
			PlayerListUpdate update = list.AddComponent<PlayerListUpdate>();
			update.playerNameLabel = name;
			update.PlayerJoined = new Color(0.6f, 1f, 0.6f);
			update.PlayerLeft = new Color(1f, 0.5f, 0.5f);
			update.ErrorColor = Color.red;
		}

		// LobbyChat (tag LobbyChat): the log label and the input that submits to it.
		public static LobbyChat Chat(GameObject panel)
		{
			GameObject chat = Kit.Obj("LobbyChat", panel, "LobbyChat");
			chat.transform.localPosition = new Vector3(200f, 0f, 0f);
			LobbyChat lobbyChat = chat.AddComponent<LobbyChat>();
			lobbyChat.ChatLog = Kit.Label(chat, "ChatLog", "");
			UILabel inputLabel;
			UIInput input = Field(chat, "ChatInput", new Vector3(0f, -300f, 0f), out inputLabel).GetComponent<UIInput>();
			input.eventReceiver = chat;
			lobbyChat.ChatInput = input;
			return lobbyChat;
		}
	}
}
