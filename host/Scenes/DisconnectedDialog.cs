// Scene "DisconnectedDialog": what happened, the button back to the main menu and the Escape handler.
namespace GameHost.Scenes
{
	public static class DisconnectedDialog
	{
		public static void Build()
		{
			VictoryScreen.Screen("Disconnected", "The connection to the other players was lost.");
		}
	}
}
