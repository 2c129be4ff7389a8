// Scene "MainMenu": MenuInit with its four persistent prefabs, the main menu buttons, the version
// label, the news label and the Escape handler.
using UnityEngine;

namespace GameHost.Scenes
{
	public static class MainMenu
	{
		public static void Build()
		{
			// The manager's Localisation builder is a second component on the same prefab, so the
			// two always travel together.
			GameObject localisation = Kit.Prefab("Localisation", "Localisation");
			LocalisationManager manager = localisation.AddComponent<LocalisationManager>();
			manager.LocalisationBuilder = localisation.AddComponent<Localisation>();

			// One prefab carries the settings initialiser, its Persistence and the looping menu
			// music.
			GameObject background = Kit.Prefab("MenuBackground", "MenuBackgroundPrefab");
			background.AddComponent<GameSettingsDataInit>();
			background.AddComponent<Persistence>();
			// The menu music, through the main menu and the lobbies until the game scene drops the background.
			AudioSource music = background.AddComponent<AudioSource>();
			music.clip = Placeholders.Clip("music_mainmenu", 60f);
			music.loop = true;
			background.AddComponent<GameStartMusicPlayer>();

			GameObject closer = Kit.Prefab("RouterPortCloser", "RouterPortCloser");
			closer.AddComponent<UPnPPortCloser>();
			closer.AddComponent<Persistence>();

			GameObject victory = Kit.Prefab("VictoryText", "VictoryText");
			victory.AddComponent<VictoryText>();

			// MenuInit gets the four templates made above; the scene itself holds no live copy of
			// them.
			MenuInit init = Kit.Obj("MenuInit").AddComponent<MenuInit>();
			init.LocalisationPrefab = localisation;
			init.MenuBackgroundPrefab = background;
			init.RouterPortCloserPrefab = closer;
			init.VictoryTextPrefab = victory;

			Kit.Obj("LobbySceneController").AddComponent<LobbySceneController>();

			GameObject panel = Kit.UiRoot();
			GameObject menu = Kit.Obj("MainMenuButtons", panel);
			// One click clip and one hover clip are made here and shared by all six menu buttons.
			AudioClip click = Placeholders.Clip("button_click", 0.2f), hover = Placeholders.Clip("button_hover", 0.2f);

			// The slots run 0 to 5 down the menu, topbutton only at 0 and bottombutton only at 5;
			// a new button needs its own slot and a shift of these.
			GameObject hotseat = MenuButton(menu, "Hotseat", 0, MainMenuButtonScript.ButtonType.topbutton, click, hover);
			hotseat.AddComponent<LoadSceneButtonScript>().LoadScene = LoadSceneButtonScript.SceneToLoad.HotseatLobby;
			MenuButton(menu, "LAN", 1, MainMenuButtonScript.ButtonType.midbutton, click, hover).AddComponent<LANButton>();
			MenuButton(menu, "Online", 2, MainMenuButtonScript.ButtonType.midbutton, click, hover).AddComponent<OnlineMultiplayerButton>();
			// The options panel template is built now, when the scene is built, not when Options
			// is clicked.
			MenuButton(menu, "Options", 3, MainMenuButtonScript.ButtonType.midbutton, click, hover).AddComponent<MainMenuOptionsButton>().MainMenuOptionPrefab = OptionsPanels.MainMenu();
			MenuButton(menu, "Credits", 4, MainMenuButtonScript.ButtonType.midbutton, click, hover).AddComponent<CreditsScreenButton>();
			MenuButton(menu, "Quit", 5, MainMenuButtonScript.ButtonType.bottombutton, click, hover).AddComponent<QuitButton>();

			// The version label is tagged VersionNumber, the same way as the Hotseat and LAN
			// lobbies tag theirs.
			UILabel version = Kit.Label(panel, "VersionLabel", "");
			version.gameObject.tag = "VersionNumber";
			version.gameObject.AddComponent<VersionLabel>();

			Kit.Label(panel, "NewsLabel", "").gameObject.AddComponent<ChangeLogTextInput>();
			// The background prefab is passed in because the custom cursor is added to it rather
			// than to the panel.
			MainMenuLinks.Add(panel, background);
		}

		// A main menu button; MainMenuButtonScript names it and places it from its slot in Start.
		static GameObject MenuButton(GameObject parent, string name, int slot, MainMenuButtonScript.ButtonType type, AudioClip click, AudioClip hover)
		{
			// The button starts at the origin, since MainMenuButtonScript sets its place from the
			// slot.
			GameObject go = Kit.Button(parent, name, name, Vector3.zero);
			go.AddComponent<UIButtonOffset>();
			// The source stays silent at load; the script gets the click and hover clips to play.
			go.AddComponent<AudioSource>().playOnAwake = false;
			MainMenuButtonScript script = go.AddComponent<MainMenuButtonScript>();
			script.MyName = name;
			script.MyType = type;
			script.NumberfromTop = slot;
			script.ClickSound = click;
			script.HoverSound = hover;
			return go;
		}
	}
}
