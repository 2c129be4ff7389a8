using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Game.Tests
{
	// The scripts that the host puts on its screens and prefabs for the jobs they do by themselves.
	public class SceneScriptsTests
	{
		const string Game = "click Hotseat\nrun 2\nclick StartGame\nrun 10\n";

		// Alice builds a railgun and, in round 2, aims it at Bob's planet: back in the targeting view, the
		// power bar shows the railgun's name and the shot's power.
		[Fact]
		public void TheTargetingPowerBarShowsTheChosenWeaponsNameAndPower()
		{
			string output = GameplayTests.Run(GameplayTests.Start + GameplayTests.AliceBuildsARailgun + GameplayTests.EndTurn + GameplayTests.EndTurn +
				"until \"Turn: 2\"\nrun 2\n" + GameplayTests.AliceFires + "screen\n", GameplayTests.Data(GameplayTests.Railgun(10, 1)));
			string[] s = HotseatTests.Screens(output).Last();
			Assert.Contains("label: Targeting Completed", s);
			Assert.Contains("label: power: 100 %", s);
			Assert.Contains("label: Railgun", s);
			Assert.DoesNotContain("Exception", output);
		}

		// Clicking the research bar opens the tech tree; hovering it tells the completion rate.
		[Fact]
		public void ClickingTheResearchBarOpensTheTechTree()
		{
			List<string[]> s = HotseatTests.Screens(HostRun.Run(Game + "hover ResearchBar on\nrun 60\nscreen\nhover ResearchBar off\nclick ResearchBar\nrun 30\nscreen"));
			Assert.Contains("label: Completion rate: 0 %", s[0]);
			Assert.Contains("label: Tech Tree", s[1]);
			Assert.Contains("label: Materials", s[1]);
		}

		// Hovering the total population tells what it counts.
		[Fact]
		public void TheTotalPopulationHasItsTooltip()
		{
			Assert.Contains("label: Our total populaton and its growth.", HostRun.Run(Game + "hover TotalPopulation on\nrun 60\nscreen"));
		}

		// The menu music plays in the main menu and the lobbies at master x music volume; in a game the
		// planets' ambient sound plays at master x ambient volume, as set in the game's Options.
		[Fact]
		public void MenuMusicAndAmbientSoundPlayAtTheVolumesOfTheOptions()
		{
			List<string[]> s = HotseatTests.Screens(HostRun.Run("click Options\nslide MusicVolume 0.4\nclick OK\nscreen\nclick Hotseat\nrun 2\nscreen\nclick StartGame\nrun 10\n" +
				"key Escape\nclick Options\nslide AmbientVolume 0.2\nclick OK\nkey Escape\nrun 2\nscreen"));
			Assert.Contains("playing: music_mainmenu on MenuBackground(Clone) at volume 0.4", s[0]);
			Assert.Contains("playing: music_mainmenu on MenuBackground(Clone) at volume 0.4", s[1]);
			Assert.DoesNotContain(s[2], l => l.Contains("music_mainmenu"));
			Assert.Contains("playing: amb_planet on PlayerPlanet 1 at volume 0.2", s[2]);
		}
	}

	// The Options' interface size slider scales the game's panels: the game runs in this process (in a
	// load context of its own, as AiTests' does), and the resource bar panel's scale is read between commands.
	[Collection("Engine")]
	public class UIScalingTests
	{
		[Fact]
		public void TheInterfaceSizeSliderScalesTheGamesPanels()
		{
			AiTests.GameContext context = new AiTests.GameContext();
			Type gameObject = context.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.GameObject");
			Queue<string> commands = new Queue<string>(new[] { "click Hotseat", "click StartGame", "run 5", "key Escape", "click Options", "", "slide UIScaling 1", "", "slide UIScaling 0", "" });
			List<float> scales = new List<float>();
			string Next()
			{
				if (commands.Count == 0) return null;
				string c = commands.Dequeue();
				if (c == "") scales.Add(((dynamic)gameObject.GetMethod("Find").Invoke(null, new object[] { "RecourceUI" })).transform.localScale.x);
				return c;
			}
			AiTests.Run(context, HostRun.NewHome(), System.IO.Path.Combine(HostRun.RepoRoot, "data"), Next);
			// At the settings' 1920x1080, the design size: 1; each interface size step adds 0.1.
			Assert.Equal(new[] { 1f, 1.1f, 0.9f }, scales.Select(x => MathF.Round(x, 3)));
		}
	}
}
