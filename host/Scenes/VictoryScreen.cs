// Scene "VictoryScreen": the winner's name (GameEndTextSetter reads it from VictoryText), the button
// back to the main menu and the Escape handler. Screen() also lays out the defeat and disconnect screens.
using UnityEngine;

namespace GameHost.Scenes
{
	public static class VictoryScreen
	{
		public static void Build()
		{
			Screen("Victory", null).gameObject.AddComponent<GameEndTextSetter>();
		}

		// A title, a text label (returned) and the main menu button.
		internal static UILabel Screen(string title, string text)
		{
			Kit.Obj("LobbySceneController").AddComponent<LobbySceneController>();
			GameObject panel = Kit.UiRoot();
			Kit.Label(panel, "Title", title).transform.localPosition = new Vector3(0f, 120f, 0f);
			UILabel label = Kit.Label(panel, "GameEndText", text);
			Kit.Button(panel, "MainMenu", "Main menu", new Vector3(0f, -120f, 0f)).AddComponent<MainMenuButton>();
			return label;
		}
	}
}
