// Prefab template of the options panel (MainMenuOptionsButton.MainMenuOptionPrefab): OptionsMenu
// with its volume sliders, graphics lists, network options and the Apply / OK buttons.
using UnityEngine;

namespace GameHost.Prefabs
{
	public static class OptionsPanel
	{
		public static GameObject Build()
		{
			GameObject root = Kit.Prefab("OptionsMenu");
			root.AddComponent<UIPanel>();
			OptionsMenu menu = root.AddComponent<OptionsMenu>();
			Kit.Label(root, "Title", "Options");

			GameObject volumes = Kit.Obj("VolumeSliders", root);
			volumes.AddComponent<UIPanel>();
			VolumeSliders sliders = volumes.AddComponent<VolumeSliders>();
			sliders.MasterVolumeSlider = Slider(volumes, "MasterVolume", "Master volume", GameSettingsDataHandler.SettingValues.master_volume);
			sliders.MusicVolumeSlider = Slider(volumes, "MusicVolume", "Music volume", GameSettingsDataHandler.SettingValues.music_volume);
			sliders.SoundFXSlider = Slider(volumes, "SoundFXVolume", "Sound effects volume", GameSettingsDataHandler.SettingValues.soundfx_volume);
			sliders.AmbientVolumeSlider = Slider(volumes, "AmbientVolume", "Ambient volume", GameSettingsDataHandler.SettingValues.ambient_volume);
			menu.VolumeSliders = volumes;

			GameObject graphics = Kit.Obj("GraphicsOptions", root);
			GraphicsOptions g = graphics.AddComponent<GraphicsOptions>();
			g.Resolution = Popup(graphics, "Resolution", "Resolution");
			g.Resolution.AddComponent<ResolutionList>();
			g.FullScreen = Popup(graphics, "FullScreen", "Full screen", "Yes", "No");
			g.FullScreen.AddComponent<FullScreenList>();
			g.QualityPreset = Popup(graphics, "QualityPreset", "Quality");
			g.QualityPreset.AddComponent<GraphicsPresetList>();
			g.AspectRation = Panel(graphics, "AspectRatio");
			g.AnisoFil = Panel(graphics, "AnisotropicFiltering");
			g.AntiAliasing = Panel(graphics, "AntiAliasing");
			g.VSync = Panel(graphics, "VSync");
			g.FrameLock = Panel(graphics, "FrameLock");
			menu.GraphicStuff = graphics;

			GameObject network = Kit.Obj("NetworkOptions", root);
			NetworkOptionsSettings net = network.AddComponent<NetworkOptionsSettings>();
			GameObject upnp = Popup(network, "UPnP", "UPnP", "Yes", "No");
			net.UPnP = upnp.AddComponent<UPnPOptions>();
			GameObject port = Kit.Obj("GameplayPort", network);
			Kit.Label(port, "Caption", "Game port");
			GameplayPortOptions portOptions = port.AddComponent<GameplayPortOptions>();
			portOptions.Port = Kit.Label(port, "Value", "");
			UIInput input = port.AddComponent<UIInput>();
			input.label = portOptions.Port;
			input.eventReceiver = network;
			input.functionName = "OnSelectionChange";
			net.GameplayPort = portOptions;
			menu.NetworkSettings = net;
			foreach (UIPopupList p in new[] { g.Resolution.GetComponent<UIPopupList>(), g.FullScreen.GetComponent<UIPopupList>(), g.QualityPreset.GetComponent<UIPopupList>() })
				p.eventReceiver = graphics;
			upnp.GetComponent<UIPopupList>().eventReceiver = network;

			SaveSettings apply = Kit.Button(root, "Apply", "Apply", new Vector3(-110f, -250f, 0f)).AddComponent<SaveSettings>();
			apply.Menu = menu;
			SaveSettings ok = Kit.Button(root, "OK", "OK", new Vector3(110f, -250f, 0f)).AddComponent<SaveSettings>();
			ok.Menu = menu;
			ok.SaveAndClose = true;
			return root;
		}

		static GameObject Slider(GameObject parent, string name, string caption, GameSettingsDataHandler.SettingValues setting)
		{
			GameObject go = Kit.Obj(name, parent);
			Kit.Label(go, "Caption", caption);
			Kit.Label(go, "Value", "").gameObject.AddComponent<VolumeSliderValue>();
			UISlider slider = go.AddComponent<UISlider>();
			slider.eventReceiver = go;
			go.AddComponent<MusicVolumeSlider>().MyVolume = setting;
			return go;
		}

		static GameObject Popup(GameObject parent, string name, string caption, params string[] items)
		{
			GameObject go = Panel(parent, name);
			Kit.Label(go, "Caption", caption);
			UIPopupList list = go.AddComponent<UIPopupList>();
			list.items.AddRange(items);
			list.textLabel = Kit.Label(go, "Selection", "");
			return go;
		}

		static GameObject Panel(GameObject parent, string name)
		{
			GameObject go = Kit.Obj(name, parent);
			go.AddComponent<UIPanel>();
			return go;
		}
	}
}
