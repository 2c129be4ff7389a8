/*
 * Drives the main menu, its Options panel, the lobby name fields, the credits and the hotseat
 * pause menu through typed commands to a host process. Each test reads the printed screens and the
 * settings file that the host writes under its home folder. Tests that reuse one home run the host
 * twice, so settings saved by the first run are read by the second. NewsMenuTests changes a
 * process-wide environment variable before starting its hosts, and resets it afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	// The menus around the game, each run from the host's start on typed commands.
	public class MenuTests
	{
		/// <summary>
		/// The settings file sits at this fixed path under the home folder passed to the host
		/// through HostRun.NewHome.
		/// </summary>
		internal static string SettingsFile(string home)
		{
			return Path.Combine(home, ".NORDERIO", "Interplanetary", "settings", "gamesettings.cfg");
		}

		/// <summary>
		/// Each settings line is a key, a tab and a value. Single throws if the key is missing or
		/// appears twice, and matching on key plus tab keeps "screen_width" from also matching a
		/// longer key that starts with it.
		/// </summary>
		internal static string Setting(string home, string key)
		{
			return File.ReadAllLines(SettingsFile(home)).Single(l => l.StartsWith(key + "\t")).Split('\t')[1];
		}

		// The text of the label printed right after the caption label, in the last screen of the output.
		internal static string After(string output, string caption)
		{
			// Cuts the output at the last "scene: " so only the final screen is searched, or keeps
			// the whole output if none is printed. It splits that part into lines and drops the
			// '\r' left by Windows line endings, so the exact label comparison below still
			// matches.
			string[] lines = output.Substring(Math.Max(0, output.LastIndexOf("scene: ", StringComparison.Ordinal))).Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
			// LastIndexOf picks the last matching caption in that screen. The assert gives a
			// readable failure when the caption is missing or is the final line.
			int i = Array.LastIndexOf(lines, "label: " + caption);
			Assert.True(i >= 0 && i + 1 < lines.Length, "no label " + caption + " in:\n" + output);
			return lines[i + 1].Replace("label: ", "");
		}

		[Fact]
		public void StartUpCopiesTheSettingsAndAppliesScreenAndQuality()
		{
			string home = HostRun.NewHome();
			// Opening Options and printing the screen shows the values that start-up applied from
			// the freshly copied settings.
			string output = HostRun.Run("click Options\nscreen", home);
			Assert.Equal("0", Setting(home, "first_start"));
			Assert.Equal("1", Setting(home, "fullscreen"));
			Assert.Equal("1920", Setting(home, "screen_width"));
			// The Resolution label joins screen_width and screen_height as "W x H", and fullscreen
			// 1 shows as "Yes".
			Assert.Equal("1920 x 1080", After(output, "Resolution"));
			Assert.Equal("Yes", After(output, "Full screen"));
			Assert.Equal("High", After(output, "Quality"));

			// Rewrites the saved settings between runs. The second run must show them, which
			// proves the values come from the file and not from defaults. Each Replace needs the
			// exact key, tab and old value, so it depends on the values asserted just above.
			File.WriteAllText(SettingsFile(home), File.ReadAllText(SettingsFile(home))
				.Replace("screen_width\t1920", "screen_width\t1600").Replace("screen_height\t1080", "screen_height\t900")
				.Replace("fullscreen\t1", "fullscreen\t0").Replace("quality_setting\t2", "quality_setting\t1"));
			// The second run reuses the same home, so start-up finds the edited file and keeps it.
			output = HostRun.Run("click Options\nscreen", home);
			Assert.Equal("1600 x 900", After(output, "Resolution"));
			Assert.Equal("No", After(output, "Full screen"));
			Assert.Equal("Medium", After(output, "Quality"));
		}

		[Fact]
		public void MainMenuOptionsShowVolumesAndSaveVolumeGraphicsAndNetworkSettings()
		{
			string home = HostRun.NewHome();
			// The screens split as follows: [1] is taken after two slides, [2] after Apply, and
			// [3] after a slide followed by closing Options. Apply writes the graphics and network
			// choices, while the volume slides asserted below reach the file without any Apply.
			string output = HostRun.Run(string.Join("\n",
				"click Options", "slide MasterVolume 0.25", "slide MusicVolume 0.456", "screen",
				"select Resolution \"1600 x 900\"", "select FullScreen No", "select QualityPreset Low",
				"select UPnP No", "type GameplayPort 14242", "click Apply", "screen",
				"slide SoundFXVolume 0.1", "click Options", "screen"), home);

			string[] screens = output.Split("scene: ");
			// The volume labels show percent rounded to whole numbers: 0.25 shows as 25, and 0.456
			// × 100 = 45.6 shows as 46. The file keeps the exact slider values.
			Assert.Equal("25", After(screens[1], "Master volume"));
			Assert.Equal("46", After(screens[1], "Music volume"));
			Assert.Contains("label: Apply", screens[2]);
			Assert.Equal("0.25", Setting(home, "master_volume"));
			Assert.Equal("0.456", Setting(home, "music_volume"));
			Assert.Equal("1600", Setting(home, "screen_width"));
			Assert.Equal("900", Setting(home, "screen_height"));
			Assert.Equal("0", Setting(home, "fullscreen"));
			// Quality Low is stored as 0. The other test shows Medium as 1 and High as 2.
			Assert.Equal("0", Setting(home, "quality_setting"));
			Assert.Equal("0", Setting(home, "network_upnp"));
			Assert.Equal("14242", Setting(home, "network_port"));
			// Closed with the Options button again: the panel is gone and the last slide is not written.
			Assert.DoesNotContain("label: Apply", screens[3]);
			// The file still holds 0.8, the value from start-up, because the 0.1 slide was
			// followed by closing the panel without saving.
			Assert.Equal("0.8", Setting(home, "soundfx_volume"));

			// Refresh puts back the saved values; OK closes.
			output = HostRun.Run("click Options\nselect Resolution \"1280 x 720\"\nselect QualityPreset High\nclick Refresh\nscreen\nclick OK\nscreen", home);
			screens = output.Split("scene: ");
			Assert.Equal("1600 x 900", After(screens[1], "Resolution"));
			Assert.Equal("Low", After(screens[1], "Quality"));
			Assert.Equal("14242", After(screens[1], "Game port"));
			Assert.DoesNotContain("label: Apply", screens[2]);
		}

		[Fact]
		public void MenuButtonsOpenTheirScenesAndBackEscapeAndQuitReturnOrEnd()
		{
			string output = HostRun.Run(string.Join("\n",
				"click LAN", "screen", "key Escape", "screen", "click LAN", "click Back", "screen",
				"click Online", "screen", "key Escape", "screen",
				"click Credits", "screen", "key Escape", "screen", "click Credits", "click Back", "screen",
				"click Hotseat", "screen", "click Back", "screen"));
			// Keeps only the scene name that follows each "scene: " and skips the text before the
			// first screen. Back and Escape both lead to MainMenu.
			string[] screens = output.Split("scene: ").Skip(1).Select(s => s.Substring(0, s.IndexOf('\n')).Trim()).ToArray();
			Assert.Equal(new[] { "LANMainLobby", "MainMenu", "MainMenu", "OnlineMainLobby", "MainMenu", "CreditsScreen", "MainMenu", "MainMenu", "HotseatLobby", "MainMenu" }, screens);
			// Index 6 of the full split is the sixth screen printed, which is the CreditsScreen.
			string credits = output.Split("scene: ")[6];
			Assert.Contains("label: Credits", credits);
			Assert.Contains("label: NLog", credits);
			// The version label shows the version, in the menu and in the lobbies that take it from there.
			Assert.Contains("label: Version: 0.5.4183_EAC_6", output.Split("scene: ")[1]);
			Assert.Contains("label: Version: 0.5.4183_EAC_6", output.Split("scene: ")[2]);

			// Quit ends the program: the screen after it is never printed.
			Assert.DoesNotContain("scene: ", HostRun.Run("click Quit\nscreen"));
		}

		[Fact]
		public void TheCreditsScrollUpThroughTheirPanel()
		{
			// Index 1 is the credits just after opening them, and index 2 is taken 600 frames
			// later, by which time the first line has scrolled out and a later one has scrolled
			// in.
			string[] screens = HostRun.Run("click Credits\nscreen\nrun 600\nscreen").Split("scene: ");

			Assert.Contains("label: Game design and programming: the Interplanetary team", screens[1]);
			Assert.DoesNotContain("label: Lidgren.Network", screens[1]);
			Assert.DoesNotContain("label: Game design and programming: the Interplanetary team", screens[2]);
			Assert.Contains("label: Lidgren.Network", screens[2]);
		}

		[Fact]
		public void PlayerAndSessionNamesAreKeptInTheSettingsFile()
		{
			string home = HostRun.NewHome();
			// Typing into the LAN lobby fields is enough to store the names, with no other action.
			// The second run below proves they survive a restart.
			HostRun.Run("click LAN\ntype PlayerName Alice\ntype SessionName \"Alice's game\"", home);
			Assert.Equal("Alice", Setting(home, "player_name"));
			Assert.Equal("Alice's game", Setting(home, "session_name"));
			string output = HostRun.Run("click LAN\nscreen", home);
			Assert.Equal("Alice's game", After(output, "Session name"));
			Assert.Equal("Alice", After(output, "Player name"));
		}
	}

	// The game's pause menu (its options panel, survey link, codex and way back), in a hotseat game.
	public class InGameMenuTests
	{
		/// <summary>
		/// Starts a hotseat game, runs 5 frames so the game scene is live, and opens the pause menu
		/// with Escape.
		/// </summary>
		const string Game = "click Hotseat\nclick StartGame\nrun 5\nkey Escape\n";

		[Fact]
		public void ThePauseMenusOptionsSaveWithOkDropChangesWithCancelAndTheMenuCloses()
		{
			string home = HostRun.NewHome();
			// Cancel discards the 0.4 master slide, so master_volume keeps its start-up value of
			// 1. OK stores ambient volume 0.2 and quality Ultra as 3. Survey then opens its link,
			// and Escape closes the pause menu.
			string output = HostRun.Run(Game + string.Join("\n",
				"click Options", "slide MasterVolume 0.4", "screen", "click Cancel", "screen",
				"click Options", "slide AmbientVolume 0.2", "select QualityPreset Ultra", "click OK", "screen",
				"click Survey", "key Escape", "screen"), home);
			// Skip(1) drops the text before the first screen, so screens[0] is the first printed
			// screen.
			string[] screens = output.Split("scene: ").Skip(1).ToArray();
			Assert.Equal("40", MenuTests.After(screens[0], "Master volume"));
			Assert.DoesNotContain("label: Interface size", screens[1]);
			Assert.DoesNotContain("label: Interface size", screens[2]);
			Assert.Contains("label: Paused", screens[2]);
			Assert.DoesNotContain("label: Paused", screens[3]);
			Assert.Equal("1", MenuTests.Setting(home, "master_volume"));
			Assert.Equal("0.2", MenuTests.Setting(home, "ambient_volume"));
			Assert.Equal("3", MenuTests.Setting(home, "quality_setting"));
			Assert.Contains("OpenURL: http://goo.gl/Jbvgji", output);
		}

		// Every building entry shows its name, values and description from the English texts, also when
		// the pause menu's Codex button is clicked again while the codex is open.
		[Fact]
		public void TheCodexShowsEveryBuildingsTextsAndValuesAndMainMenuLeadsToANewGame()
		{
			string[] buildings = { "Reactor", "Solarfarm", "Mine", "Telescope", "Datahub", "Flak", "Shield", "Railgun", "Laser", "Launcher", "Meteor", "Sunlance" };
			string output = HostRun.Run(Game + "click Codex\nclick Codex\n" + string.Concat(buildings.Select(b => "click " + b + "\nscreen\n")) + "click CloseCodex\nscreen\nclick MainMenu\nscreen\nclick Hotseat\nclick StartGame\nrun 5\nscreen");
			string[] screens = output.Split("scene: ").Skip(1).ToArray();
			// The clickable list ends with a newline right after the last building, so every
			// building is clickable, in this order, and nothing follows them.
			Assert.Contains("CloseCodex, " + string.Join(", ", buildings) + "\n", screens[0]);
			// The labels print line breaks as a literal backslash-n so that each label stays on
			// one output line. screens[7] follows the eighth click, which is Railgun.
			Assert.Contains("label: Railgun\nlabel: Hitpoints: 100\\nStealth rating: 10\\n\\nFiring cost (energy): 20\\nDamage (buildings): 30 per piece", screens[7]);
			Assert.Contains("label: A magnetic rail hurls a heavy slug across the system.\\nOn impact the slug breaks", screens[7]);
			Assert.DoesNotContain("_non_", output);
			Assert.DoesNotContain("Exception", output);
			// screens[12] follows CloseCodex, so no building entry is left on it.
			Assert.DoesNotContain("label: Sunlance", screens[12]);
			// The pause menu's Main menu button leads back, and a new game starts from there.
			Assert.StartsWith("MainMenu", screens[13]);
			Assert.StartsWith("GameScene", screens[14]);
			Assert.Contains("label: Player 1's turn.", screens[14]);
		}

		// The event log's tutorial entry opens Basics (4 pages) on page 1. A page turn plays the select
		// sound, and paging stops at the last page. Page Down goes back one; Navigation has 2 pages.
		[Fact]
		public void TheTutorialOpensOnATopicSwitchesTabsPagesUpAndDownAndCloses()
		{
			// Each Scroll prints the screen right after the wheel step, before running 70 frames,
			// so a page-turn sound shows up on the screen that follows that step.
			const string Scroll = "hover TutorialScrollArea on\nscroll -1\nscreen\nrun 70\n";
			string output = HostRun.Run("click Hotseat\nclick StartGame\nrun 5\nclick Event0\nrun 70\n" +
				Scroll + Scroll + Scroll + Scroll + "hover PageDown on\nrun 30\nscreen\nhover PageDown off\nclick PageDown\nrun 70\n" + Scroll +
				"click Navigation\nrun 70\nclick PageUp\nrun 70\n" + Scroll + "scroll 1\nscreen\nclick CloseTutorial\nrun 5\nscreen");
			string[] screens = output.Split("scene: ").Skip(1).ToArray();
			const string Turn = "playing: mainmenu_ui_select on soundEffect";
			// The nine screens are: four Scrolls, the PageDown hover, one Scroll, the Scroll after
			// Navigation and PageUp, the screen after scroll 1, and the screen after closing.
			Assert.Equal(9, screens.Length);
			// Basics has 4 pages, so three scroll steps move from page 1 to 4 and each plays the
			// sound. The fourth step is at the last page and plays nothing.
			Assert.Equal(new[] { true, true, true, false }, screens.Take(4).Select(s => s.Contains(Turn)));
			// Hovering PageDown for 30 frames shows its tooltip label.
			Assert.Contains("label: Page Down\n", screens[4]);
			// PageDown moved back to page 3, so this scroll turns the page again.
			Assert.Contains(Turn, screens[5]);
			// After switching to Navigation (2 pages) and paging up, this scroll plays no turn
			// sound, and scroll 1 after it does.
			Assert.DoesNotContain(Turn, screens[6]);
			Assert.Contains(Turn, screens[7]);
			Assert.DoesNotContain("label: Navigation", screens[8]);
			Assert.DoesNotContain("CloseTutorial", screens[8]);
		}
	}

	// Points the news label at this machine through the environment, which the host inherits.
	[Collection("Engine")]
	public class NewsMenuTests
	{
		/// <summary>
		/// The host is a child process and inherits this process's environment, so setting the
		/// variable here points its news label at the given URL. The finally block clears it again
		/// for later tests.
		/// </summary>
		static string RunWithNews(string url, string commands)
		{
			Environment.SetEnvironmentVariable("INTERPLANETARY_NEWS_URL", url);
			try
			{
				Process host = HostRun.Start(HostRun.NewHome());
				// quit is appended and stdin is closed, so the host reads every command and ends
				// on its own.
				host.StandardInput.Write(commands + "\nquit\n");
				host.StandardInput.Close();
				return HostRun.Finish(host, 180);
			}
			finally { Environment.SetEnvironmentVariable("INTERPLANETARY_NEWS_URL", null); }
		}

		[Fact]
		public void TheNewsLabelShowsTheServersHeadlinesOrItsNotAvailableTextAndTheLogoOpensTheStorePage()
		{
			ProcessStartInfo info = new ProcessStartInfo("python3") { RedirectStandardOutput = true };
			info.ArgumentList.Add(Path.Combine(HostRun.RepoRoot, "stubs", "NewsServer", "news_server.py"));
			foreach (string a in new[] { "0", "Version 0.5 is out", "New maps\nsoon" }) info.ArgumentList.Add(a);
			using (Process server = Process.Start(info))
			{
				try
				{
					// The script's first output line is read as the port for the URL.
					string url = "http://127.0.0.1:" + server.StandardOutput.ReadLine() + "/news";
					string output = RunWithNews(url, "run 10\nscreen\nclick GreenlightLogo");
					// The two headlines are joined by a line break, which the label prints as
					// "\n".
					Assert.Contains("label: Version 0.5 is out\\nNew maps\\nsoon", output);
					Assert.Contains("SetCursor: mouse_cursor", output);
					Assert.Contains("OpenURL: http://steamcommunity.com/sharedfiles/filedetails/?id=188283310", output);
				}
				finally { server.Kill(); }
			}

			// When that URL yields no news, the label falls back to its not-available text.
			Assert.Contains("label: Detecting interference, intel not available.", RunWithNews("http://127.0.0.1:9/news", "screen"));
		}

		[Fact]
		public void TheMusicFollowsTheViewAndTheGameSoundEffectsPlay()
		{
			// screens[1] follows game start, screens[2] follows key T plus 200 frames, and
			// screens[3] follows clicking Mine in the build view opened by B.
			string output = HostRun.Run("click Hotseat\nrun 2\nclick StartGame\nrun 30\nscreen\nkey T\nrun 200\nscreen\nkey B\nrun 5\nclick Mine\nscreen");
			string[] screens = output.Split("scene: ");

			Assert.Contains("playing: music_preparation1 on OverviewMusicPlaylist", screens[1]);
			Assert.DoesNotContain("TargetingMusicPlaylist", screens[1]);
			Assert.Contains("playing: music_targeting1 on TargetingMusicPlaylist", screens[2]);
			Assert.Contains("playing: mainmenu_ui_select on soundEffect", screens[3]);
		}
	}
}
