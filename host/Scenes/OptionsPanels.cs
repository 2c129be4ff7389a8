// Prefab templates of the options panels: the main menu's (MainMenuOptionsButton.MainMenuOptionPrefab:
// OptionsMenu with Apply / OK / Refresh) and the game's (OptionsButton.InGameOptionsPrefab:
// InGameOptionsMenu with Apply / OK / Cancel / Refresh / close and the UI scaling slider), sharing the
// volume sliders, graphics lists and network options.
using UnityEngine;

namespace GameHost.Scenes
{
	public static class OptionsPanels
	{
		/// <summary>
		/// Builds the main menu's options template. Volumes and graphics come from the helpers it
		/// shares with InGame; network options, Apply, OK and Refresh exist only in this version.
		/// </summary>
		public static GameObject MainMenu()
		{
			GameObject root = Kit.Prefab("OptionsMenu");
			root.AddComponent<UIPanel>();
			OptionsMenu menu = root.AddComponent<OptionsMenu>();
			Kit.Label(root, "Title", "Options");
			menu.VolumeSliders = Volumes(root);
			menu.GraphicStuff = Graphics(root);

			GameObject network = Kit.Obj("NetworkOptions", root);
			NetworkOptionsSettings net = network.AddComponent<NetworkOptionsSettings>();
			GameObject upnp = Popup(network, "UPnP", "UPnP", "Yes", "No");
			// Changes in the UPnP popup are reported to the NetworkOptions object, which holds
			// NetworkOptionsSettings.
			upnp.GetComponent<UIPopupList>().eventReceiver = network;
			net.UPnP = upnp.AddComponent<UPnPOptions>();
			GameObject port = Kit.Obj("GameplayPort", network);
			Kit.Label(port, "Caption", "Game port");
			GameplayPortOptions portOptions = port.AddComponent<GameplayPortOptions>();
			portOptions.Port = Kit.Label(port, "Value", "");
			// The port is typed into a UIInput that shows its text in the GameplayPortOptions
			// value label. Its events call OnSelectionChange on the same receiver the UPnP popup
			// uses.
			UIInput input = port.AddComponent<UIInput>();
			input.label = portOptions.Port;
			input.eventReceiver = network;
			input.functionName = "OnSelectionChange";
			net.GameplayPort = portOptions;
			menu.NetworkSettings = net;

			// Apply and OK both save through the same menu; only OK sets SaveAndClose.
			SaveSettings apply = Kit.Button(root, "Apply", "Apply", new Vector3(-220f, -250f, 0f)).AddComponent<SaveSettings>();
			apply.Menu = menu;
			SaveSettings ok = Kit.Button(root, "OK", "OK", new Vector3(0f, -250f, 0f)).AddComponent<SaveSettings>();
			ok.Menu = menu;
			ok.SaveAndClose = true;
			// UIButtonMessage sends UpdateElements to the root object, where the OptionsMenu
			// component sits.
			Message(Kit.Button(root, "Refresh", "Refresh", new Vector3(220f, -250f, 0f)), root, "UpdateElements");
			return root;
		}

		/// <summary>
		/// Unlike MainMenu, this version has no network options. It adds the interface scaling
		/// slider, a Cancel button and a close icon, and its save buttons are given no menu
		/// reference.
		/// </summary>
		public static GameObject InGame()
		{
			GameObject root = Kit.Prefab("InGameOptions");
			root.AddComponent<UIPanel>();
			InGameOptionsMenu menu = root.AddComponent<InGameOptionsMenu>();
			Kit.Label(root, "Title", "Options");
			menu.VolumeSliders = Volumes(root);
			menu.GraphicStuff = Graphics(root);

			GameObject scaling = Kit.Obj("UIScaling", root);
			Kit.Label(scaling, "Caption", "Interface size");
			UISlider slider = scaling.AddComponent<UISlider>();
			// Three steps make the slider snap to 0, 0.5 and 1, so the starting value of 0.5 is
			// the middle step.
			slider.numberOfSteps = 3;
			slider.sliderValue = 0.5f;
			slider.eventReceiver = scaling;
			scaling.AddComponent<UIScalingSlider>();

			Kit.Button(root, "Apply", "Apply", new Vector3(-330f, -250f, 0f)).AddComponent<InGameSaveSettings>();
			Kit.Button(root, "OK", "OK", new Vector3(-110f, -250f, 0f)).AddComponent<InGameSaveSettings>().SaveAndClose = true;
			Kit.Button(root, "Cancel", "Cancel", new Vector3(110f, -250f, 0f)).AddComponent<InGameCloseSettings>();
			Message(Kit.Button(root, "Refresh", "Refresh", new Vector3(330f, -250f, 0f)), root, "UpdateElements");
			// A 32 by 32 collider over the close sprite at the top right makes the sprite
			// clickable.
			GameObject close = Kit.Obj("CloseOptions", root);
			close.transform.localPosition = new Vector3(420f, 260f, 0f);
			close.AddComponent<UISprite>().spriteName = "close";
			close.AddComponent<BoxCollider>().size = new Vector3(32f, 32f, 0f);
			close.AddComponent<InGameCloseOptions>();
			return root;
		}

		// The pause menu (OptionsUIScript.PauseMenuPrefab) of the game scene's ui: Options (the game's
		// options panel), Codex, Survey, Main menu and Quit.
		public static void FillPauseMenu(GameObject ui, CodexController codex)
		{
			// The pause menu buttons are stacked 55 units apart, from 110 down to -110, below the
			// title at 200.
			GameObject root = ui.GetComponentInChildren<OptionsUIScript>().PauseMenuPrefab;
			Kit.Label(root, "Title", "Paused").transform.localPosition = new Vector3(0f, 200f, 0f);
			// Each call builds a new in-game options template for this button.
			Kit.Button(root, "Options", "Options", new Vector3(0f, 110f, 0f)).AddComponent<OptionsButton>().InGameOptionsPrefab = InGame();
			Message(Kit.Button(root, "Codex", "Codex", new Vector3(0f, 55f, 0f)), codex.gameObject, "InitCodex");
			GameObject survey = Kit.Button(root, "Survey", "Survey", new Vector3(0f, 0f, 0f));
			// A UIPanel of its own, at alpha 0.3, draws the Survey button dimmed.
			survey.AddComponent<UIPanel>().alpha = 0.3f;
			survey.AddComponent<SurveyLinkInGame>();
			Kit.Button(root, "MainMenu", "Main menu", new Vector3(0f, -55f, 0f)).AddComponent<MainMenuButton>();
			Kit.Button(root, "Quit", "Quit", new Vector3(0f, -110f, 0f)).AddComponent<QuitButton>();
		}

		/// <summary>
		/// All four volume sliders use MusicVolumeSlider; its MyVolume field picks which setting
		/// the slider controls.
		/// </summary>
		static GameObject Volumes(GameObject root)
		{
			GameObject volumes = Kit.Obj("VolumeSliders", root);
			volumes.AddComponent<UIPanel>();
			VolumeSliders sliders = volumes.AddComponent<VolumeSliders>();
			sliders.MasterVolumeSlider = Slider(volumes, "MasterVolume", "Master volume", GameSettingsDataHandler.SettingValues.master_volume);
			sliders.MusicVolumeSlider = Slider(volumes, "MusicVolume", "Music volume", GameSettingsDataHandler.SettingValues.music_volume);
			sliders.SoundFXSlider = Slider(volumes, "SoundFXVolume", "Sound effects volume", GameSettingsDataHandler.SettingValues.soundfx_volume);
			sliders.AmbientVolumeSlider = Slider(volumes, "AmbientVolume", "Ambient volume", GameSettingsDataHandler.SettingValues.ambient_volume);
			return volumes;
		}

		static GameObject Graphics(GameObject root)
		{
			GameObject graphics = Kit.Obj("GraphicsOptions", root);
			GraphicsOptions g = graphics.AddComponent<GraphicsOptions>();
			// Resolution and Quality get no items here; only Full screen is filled, with Yes and
			// No.
			g.Resolution = Popup(graphics, "Resolution", "Resolution");
			g.Resolution.AddComponent<ResolutionList>();
			g.FullScreen = Popup(graphics, "FullScreen", "Full screen", "Yes", "No");
			g.FullScreen.AddComponent<FullScreenList>();
			g.QualityPreset = Popup(graphics, "QualityPreset", "Quality");
			g.QualityPreset.AddComponent<GraphicsPresetList>();
			// The remaining five graphics entries are bare panels, with no caption or popup list.
			g.AspectRation = Panel(graphics, "AspectRatio");
			g.AnisoFil = Panel(graphics, "AnisotropicFiltering");
			g.AntiAliasing = Panel(graphics, "AntiAliasing");
			g.VSync = Panel(graphics, "VSync");
			g.FrameLock = Panel(graphics, "FrameLock");
			// All three popups report their changes to the GraphicsOptions object.
			foreach (GameObject list in new[] { g.Resolution, g.FullScreen, g.QualityPreset })
				list.GetComponent<UIPopupList>().eventReceiver = graphics;
			return graphics;
		}

		static GameObject Slider(GameObject parent, string name, string caption, GameSettingsDataHandler.SettingValues setting)
		{
			GameObject go = Kit.Obj(name, parent);
			Kit.Label(go, "Caption", caption);
			Kit.Label(go, "Value", "").gameObject.AddComponent<VolumeSliderValue>();
			UISlider slider = go.AddComponent<UISlider>();
			// Each slider reports its events to its own object, where the MusicVolumeSlider is
			// added next.
			slider.eventReceiver = go;
			go.AddComponent<MusicVolumeSlider>().MyVolume = setting;
			return go;
		}

		static GameObject Popup(GameObject parent, string name, string caption, params string[] items)
		{
			GameObject go = Panel(parent, name);
			Kit.Label(go, "Caption", caption);
			UIPopupList list = go.AddComponent<UIPopupList>();
			// The items are appended to the list's existing items; with no items passed, the list
			// is left unchanged.
			list.items.AddRange(items);
			// The Selection label becomes the list's text label, separate from the Caption label
			// above it.
			list.textLabel = Kit.Label(go, "Selection", "");
			return go;
		}

		static GameObject Panel(GameObject parent, string name)
		{
			GameObject go = Kit.Obj(name, parent);
			go.AddComponent<UIPanel>();
			return go;
		}

		// A button wired in the inspector to a method of target (NGUI's UIButtonMessage).
		static void Message(GameObject button, GameObject target, string functionName)
		{
			UIButtonMessage message = button.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = functionName;
		}
	}
}
