// Scene "GameScene": the main camera (Camera.main with GameCameraScript and UICamera), the GUI panels
// that GUI_Manager finds, and GameStart with its prefabs (solar system, input manager, sound library,
// sky). The panels come first so that they register (in their Start) before GameStart's Start runs
// the game manager, as the game expects of its scene; the codex and tutorial (CodexAndTutorial.cs)
// come after it.
using UnityEngine;
using GameHost.Prefabs;

namespace GameHost.Scenes
{
	public static class GameScene
	{
		public static void Build()
		{
			GameObject cam = Kit.Obj("Main Camera", null, "MainCamera");
			Camera c = cam.AddComponent<Camera>();
			c.farClipPlane = 20000f;
			c.nearClipPlane = 1f;
			cam.AddComponent<UICamera>();
			cam.AddComponent<GameCameraScript>();

			GameObject ui = Kit.UiRoot();
			GameUi.Info(ui);
			GameUi.Resources(ui);
			GameUi.Population(ui);
			GameUi.EndTurn(ui);
			GameUi.TimeControl(ui);
			GameUi.Technology(ui);
			GameUi.ViewLabelAndMenu(ui);
			GameUi.EventLog(ui);
			GameUi.Overlay(ui);
			GameUi.Options(ui);
			GameUi.WeaponSelect(ui);
			GameUi.Intelligence(ui);
			GameUi.Build(ui);
			GameUi.TechTree(ui);
			// Each registered panel scales with the screen and the Options' interface size (UIScalingScript),
			// from the place its builder gave it.
			foreach (AddPanelToManagerScript panel in ui.GetComponentsInChildren<AddPanelToManagerScript>())
				panel.gameObject.AddComponent<UIScalingScript>();

			GameStart start = Kit.Obj("GameStart").AddComponent<GameStart>();
			start.SolarSystem = GameWorld.SolarSystem();
			start.InputManager = GameWorld.InputManager();
			start.SoundLibrary = GameWorld.SoundLibrary();
			start.SkySphere = GameWorld.SkySphere();
			start.StarSphere = GameWorld.SkySphere();
			CodexAndTutorial.Add(ui);
			OptionsPanels.FillPauseMenu(ui, CodexAndTutorial.Add(ui));
		}
	}
}
