/*
 * Starts a host on a fresh home folder with only a screen command, then checks that the main menu
 * shows its six buttons in this clickable order and that start-up created the settings file and
 * logs folder under that home.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class MainMenuTests
	{
		[Fact]
		public void TheMainMenuStartsThroughMenuInit()
		{
			string home = HostRun.NewHome();
			string output = HostRun.Run("screen", home);

			Assert.Contains("scene: MainMenu", output);
			foreach (string button in new[] { "Hotseat", "LAN", "Online", "Options", "Credits", "Quit" })
				Assert.Contains("label: " + button, output);
			Assert.Contains("clickable: Hotseat, LAN, Online, Options, Credits, Quit", output);
			string game = Path.Combine(home, ".NORDERIO", "Interplanetary");
			Assert.True(File.Exists(Path.Combine(game, "settings", "gamesettings.cfg")));
			Assert.True(Directory.Exists(Path.Combine(game, "logs")));
		}
	}
}
