// Scene "OnlineMainLobby": the online session browser. MainOnlineLobbyGUI with its name and
// password fields and the storage template, the session list (SessionSelection and its row
// template), Host / Join (with the password prompt template) / Refresh / Back, the network status
// label (tag NetworkStatusLobby), the player counter (tag playerCounter), the message label and the
// Escape handler.
using GameHost.Prefabs;
using UnityEngine;

namespace GameHost.Scenes
{
	/// <summary>
	/// Builds the online session browser in code. It creates the scene controller and UI root, then
	/// a MainOnlineLobbyGUI that every later part is wired to. Three text fields feed the GUI's
	/// player name, session name and password components. A vertical grid with SessionSelection
	/// lists the sessions, using the row template from SessionRow. Host, Join and Refresh buttons
	/// each get the GUI; Join also gets the selection and the password prompt template from
	/// PasswordPrompt. NetworkStatus is handed the colliders of those three buttons, so they must
	/// exist before it is built.
	/// </summary>
	public static class OnlineMainLobby
	{
		public static void Build()
		{
			// The scene controller sits on its own object, outside the UI root created next.
			Kit.Obj("LobbySceneController").AddComponent<LobbySceneController>();
			GameObject panel = Kit.UiRoot();

			// The version label is created empty; nothing in this method sets its text.
			UILabel version = Kit.Label(panel, "VersionLabel", "");
			version.gameObject.tag = "VersionNumber";
			version.gameObject.AddComponent<VersionLabel>();

			MainOnlineLobbyGUI gui = Kit.Obj("MainLobbyGUI", panel).AddComponent<MainOnlineLobbyGUI>();
			gui.TransitionStoragePrefab = OnlineLobbyParts.TransitionStoragePrefab();
			// One label variable serves as the out target of every Field call, so each component
			// must take its label right after its own Field call and before the next one
			// overwrites it.
			UILabel label;
			GameObject field = OnlineLobbyParts.Field(panel, "PlayerName", new Vector3(-400f, 300f, 0f), out label);
			gui.PlayerName = field.AddComponent<SessionPlayerName>();
			gui.PlayerName.PlayerNameLabel = label;
			field = OnlineLobbyParts.Field(panel, "SessionName", new Vector3(-400f, 250f, 0f), out label);
			gui.SessionName = field.AddComponent<SessionName>();
			gui.SessionName.SessionNameInput = label;
			field = OnlineLobbyParts.Field(panel, "SessionPassword", new Vector3(-400f, 200f, 0f), out label);
			gui.SessionPassword = field.AddComponent<SessionPassword>();
			gui.SessionPassword.SessionPasswordInput = label;

			// The grid stacks rows downward in 40-unit cells, starting 150 units above the panel
			// centre.
			GameObject list = Kit.Obj("SessionList", panel);
			list.transform.localPosition = new Vector3(0f, 150f, 0f);
			UIGrid grid = list.AddComponent<UIGrid>();
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.cellHeight = 40f;
			SessionSelection selection = list.AddComponent<SessionSelection>();
			selection.MainLobbyGUI = gui;
			// The row template is built once here and handed to SessionSelection, not placed in
			// the list itself.
			selection.SessionSelectorPrefab = SessionRow();

			GameObject host = OnlineLobbyParts.Button(panel, "HostGame", "Host game", new Vector3(-300f, -300f, 0f));
			HostGameButton hostButton = host.AddComponent<HostGameButton>();
			hostButton.MainLobbyGUI = gui;
			hostButton.SceneToLoadOnClick = "OnlineHostLobby";

			GameObject join = OnlineLobbyParts.Button(panel, "JoinGame", "Join game", new Vector3(0f, -300f, 0f));
			JoinGameButton joinButton = join.AddComponent<JoinGameButton>();
			joinButton.MainLobbyGUI = gui;
			joinButton.Selection = selection;
			joinButton.SceneToLoadOnClick = "OnlineGuestLobby";
			// Join is the only button that gets the session list, the password template and a
			// parent for the prompt.
			joinButton.PasswordAskerPrefab = PasswordPrompt();
			joinButton.PasswordParent = panel;

			GameObject refresh = OnlineLobbyParts.Button(panel, "Refresh", "Refresh", new Vector3(300f, -300f, 0f));
			RefreshButton refreshButton = refresh.AddComponent<RefreshButton>();
			refreshButton.MainLobbyGUI = gui;

			// Back shares the MenuBackButton tag with the Leave buttons of the host and guest
			// lobbies.
			GameObject back = OnlineLobbyParts.Button(panel, "Back", "Back", new Vector3(-800f, -450f, 0f));
			back.tag = "MenuBackButton";
			back.AddComponent<MainMenuButton>().MainLobbyGUI = gui;

			GameObject statusObject = Kit.Obj("NetworkStatus", panel, "NetworkStatusLobby");
			statusObject.transform.localPosition = new Vector3(600f, 300f, 0f);
			NetworkStatus status = statusObject.AddComponent<NetworkStatus>();
			status.NetworkLabel = Kit.Label(statusObject, "NetworkLabel", "");
			// GetComponent looks up the colliders on the finished button objects, so Host, Join
			// and Refresh must already be built at this point.
			status.StartGameButton = host.GetComponent<BoxCollider>();
			status.JoinGameButton = join.GetComponent<BoxCollider>();
			status.RefreshLobbyButton = refresh.GetComponent<BoxCollider>();

			UILabel counter = Kit.Label(panel, "PlayerCounter", "");
			counter.gameObject.tag = "playerCounter";
			// The counter is linked to the Refresh button's component, not to the GUI.
			counter.gameObject.AddComponent<OnlineRefreshOnConnect>().RefreshButton = refreshButton;

			OnlineLobbyParts.MessageLabel(panel);
		}

		// A session row: SessionSelector names it after its session and writes the label; clicking it selects the session.
		static GameObject SessionRow()
		{
			GameObject row = Kit.Prefab("SessionRow");
			Kit.Label(row, "Label", "");
			// A 36-unit-high collider inside the grid's 40-unit cells leaves a 4-unit gap between
			// the clickable areas of neighbouring rows.
			row.AddComponent<BoxCollider>().size = new Vector3(600f, 36f, 0f);
			row.AddComponent<SessionSelector>();
			return row;
		}

		// PasswordAsker with its field, its result label and the OK / Cancel buttons.
		static GameObject PasswordPrompt()
		{
			GameObject prompt = Kit.Prefab("PasswordAsker");
			PasswordAsker asker = prompt.AddComponent<PasswordAsker>();
			Kit.Label(prompt, "PasswordTitle", "This session needs a password");
			UILabel label;
			GameObject field = OnlineLobbyParts.Field(prompt, "PasswordField", new Vector3(0f, -50f, 0f), out label);
			SessionPassword password = field.AddComponent<SessionPassword>();
			password.SessionPasswordInput = label;
			// The field and the asker point at each other: the field's PasswordAsker is the asker,
			// and the asker's passwordField is the field.
			password.PasswordAsker = asker;
			asker.passwordField = password;
			asker.password_check_field = Kit.Label(prompt, "PasswordCheck", "");
			// These two colours are set next to the check label, which starts empty.
			asker.Successful = Color.green;
			asker.Failed = Color.red;
			// OK and Cancel carry the same component; only Cancel sets CheckPassword to false, so
			// OK keeps the component's default.
			PasswordAskerButtons ok = Kit.Button(prompt, "PasswordOK", "OK", new Vector3(-110f, -120f, 0f)).AddComponent<PasswordAskerButtons>();
			ok.PasswordAsker = asker;
			PasswordAskerButtons cancel = Kit.Button(prompt, "PasswordCancel", "Cancel", new Vector3(110f, -120f, 0f)).AddComponent<PasswordAskerButtons>();
			cancel.PasswordAsker = asker;
			cancel.CheckPassword = false;
			return prompt;
		}
	}
}
