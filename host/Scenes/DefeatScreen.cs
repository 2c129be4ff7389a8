// Scene "DefeatScreen": the defeat message (GameEndTextSetter reads it from VictoryText), the button
// back to the main menu and the Escape handler.
namespace GameHost.Scenes
{
	public static class DefeatScreen
	{
		public static void Build()
		{
			VictoryScreen.Screen("Defeat", null).gameObject.AddComponent<GameEndTextSetter>();
		}
	}
}
