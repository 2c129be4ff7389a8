// Pieces the lobby scenes share: the transition storage template, the message label, text fields,
// the session browser of a MainLobbyGUI (session list, host / join / refresh / back buttons and the
// password prompt) and the player list of a host or guest lobby.
using UnityEngine;

namespace GameHost.Prefabs
{
	public static class Lobby
	{
		// The prefab template of the persistent SceneTransitionStorage (tag LobbyTransitionStorage).
		public static GameObject TransitionStorage()
		{
			GameObject storage = Kit.Prefab("LobbyTransitionStorage", "LobbyTransitionStorage");
			storage.AddComponent<SceneTransitionStorage>();
			return storage;
		}

		// The label LobbyMessageHandler shows its messages on, and the Escape handler of lobby scenes.
		public static UILabel MessageLabel(GameObject panel)
		{
			Kit.Obj("LobbySceneController").AddComponent<LobbySceneController>();
			UILabel label = Kit.Label(panel, "LobbyMessage", "");
			label.gameObject.tag = "LobbyErrorMessage";
			label.transform.localPosition = new Vector3(0f, -300f, 0f);
			return label;
		}

		// A text field: an object of that name with a UIInput (submitting to the object itself) and
		// its "Text" label, which is returned; `type NAME TEXT` fills it.
		public static UILabel Field(GameObject parent, string name, string caption, Vector3 localPosition)
		{
			GameObject go = Kit.Obj(name, parent);
			go.transform.localPosition = localPosition;
			Kit.Label(go, "Caption", caption).transform.localPosition = new Vector3(-220f, 0f, 0f);
			UILabel text = Kit.Label(go, "Text", "");
			go.AddComponent<UIInput>().label = text;
			return text;
		}

		// The browser of a main lobby: the GUI's name / player / password fields, the session list
		// (rows named after their session), and the Host, Join, Refresh and Back (Escape) buttons.
		public static T Browser<T>(GameObject panel, string hostScene, string guestScene) where T : MainLobbyGUI
		{
			GameObject guiObject = Kit.Obj("LobbyGUI", panel);
			T gui = guiObject.AddComponent<T>();
			gui.TransitionStoragePrefab = TransitionStorage();

			UILabel name = Field(panel, "SessionName", "Session name", new Vector3(0f, 200f, 0f));
			gui.SessionName = name.transform.parent.gameObject.AddComponent<SessionName>();
			gui.SessionName.SessionNameInput = name;
			UILabel player = Field(panel, "PlayerName", "Player name", new Vector3(0f, 160f, 0f));
			gui.PlayerName = player.transform.parent.gameObject.AddComponent<SessionPlayerName>();
			gui.PlayerName.PlayerNameLabel = player;
			UILabel password = Field(panel, "SessionPassword", "Password", new Vector3(0f, 120f, 0f));
			gui.SessionPassword = password.transform.parent.gameObject.AddComponent<SessionPassword>();
			gui.SessionPassword.SessionPasswordInput = password;

			GameObject row = Kit.Prefab("SessionRow");
			row.AddComponent<SessionSelector>();
			Kit.Label(row, "Label", "");
			BoxCollider box = row.AddComponent<BoxCollider>();
			box.size = new Vector3(400f, 30f, 0f);
			box.isTrigger = true;
			GameObject list = Kit.Obj("SessionList", panel);
			list.transform.localPosition = new Vector3(0f, 60f, 0f);
			UIGrid grid = list.AddComponent<UIGrid>();
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.cellHeight = 32f;
			SessionSelection selection = list.AddComponent<SessionSelection>();
			selection.MainLobbyGUI = gui;
			selection.SessionSelectorPrefab = row;

			HostGameButton host = Kit.Button(panel, "HostGame", "Host game", new Vector3(-330f, -220f, 0f)).AddComponent<HostGameButton>();
			host.MainLobbyGUI = gui;
			host.SceneToLoadOnClick = hostScene;
			JoinGameButton join = Kit.Button(panel, "JoinGame", "Join game", new Vector3(-110f, -220f, 0f)).AddComponent<JoinGameButton>();
			join.MainLobbyGUI = gui;
			join.Selection = selection;
			join.SceneToLoadOnClick = guestScene;
			join.PasswordAskerPrefab = PasswordAsker();
			join.PasswordParent = panel;
			Kit.Button(panel, "Refresh", "Refresh", new Vector3(110f, -220f, 0f)).AddComponent<RefreshButton>().MainLobbyGUI = gui;
			GameObject back = Kit.Button(panel, "Back", "Back", new Vector3(330f, -220f, 0f));
			back.tag = "MenuBackButton";
			back.AddComponent<MainMenuButton>().MainLobbyGUI = gui;

			return gui;
		}

		// JoinGameButton.PasswordAskerPrefab: the JoinPassword field, the check label and the OK /
		// Cancel buttons.
		static GameObject PasswordAsker()
		{
			GameObject root = Kit.Prefab("PasswordAsker");
			root.AddComponent<UIPanel>();
			PasswordAsker asker = root.AddComponent<PasswordAsker>();
			Kit.Label(root, "Title", "Password:").transform.localPosition = new Vector3(0f, 60f, 0f);
			UILabel text = Field(root, "JoinPassword", "", new Vector3(0f, 20f, 0f));
			asker.passwordField = text.transform.parent.gameObject.AddComponent<SessionPassword>();
			asker.passwordField.SessionPasswordInput = text;
			asker.passwordField.PasswordAsker = asker;
			asker.password_check_field = Kit.Label(root, "PasswordCheck", "");
			asker.password_check_field.transform.localPosition = new Vector3(0f, -20f, 0f);
			asker.Successful = Color.green;
			asker.Failed = Color.red;
			Kit.Button(root, "PasswordOK", "OK", new Vector3(-110f, -70f, 0f)).AddComponent<PasswordAskerButtons>().PasswordAsker = asker;
			PasswordAskerButtons cancel = Kit.Button(root, "PasswordCancel", "Cancel", new Vector3(110f, -70f, 0f)).AddComponent<PasswordAskerButtons>();
			cancel.PasswordAsker = asker;
			cancel.CheckPassword = false;
			return root;
		}

		// The player list of a host or guest lobby (PlayerListUpdate on a UIGrid).
		public static PlayerListUpdate PlayerList(GameObject panel)
		{
			GameObject list = Kit.Obj("PlayerList", panel);
			list.transform.localPosition = new Vector3(0f, 150f, 0f);
			UIGrid grid = list.AddComponent<UIGrid>();
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.cellHeight = 30f;
			grid.sorted = true;
			PlayerListUpdate update = list.AddComponent<PlayerListUpdate>();
			GameObject label = Kit.Prefab("PlayerName");
			label.AddComponent<UILabel>();
			update.playerNameLabel = label;
			update.PlayerJoined = Color.green;
			update.PlayerLeft = Color.red;
			update.ErrorColor = Color.red;
			return update;
		}

		// A button that carries a UIButton (the leave buttons grey it out).
		public static GameObject ColouredButton(GameObject panel, string name, string text, Vector3 localPosition)
		{
			GameObject go = Kit.Button(panel, name, text, localPosition);
			go.AddComponent<UIButton>();
			return go;
		}
	}
}
