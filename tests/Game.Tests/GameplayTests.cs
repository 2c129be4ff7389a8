using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	// Playing a hotseat game of Alice and Bob, each job from the host's start at the main menu. The runs
	// use a copy of data/ with a fixed solar system seed, so that planets and cities lie where the
	// commands point (seed 26: Alice's city Basalt near her planet's pole, Bob's city Northgate in his
	// build view, Bob's planet one orbit out). Shots use a railgun slug made fast (it flies at full
	// speed, so pointing at Bob's planet hits it) and of a blast that covers the whole planet (every
	// building takes its damage, wherever the split lands); each run sets the damage it needs.
	public class GameplayTests
	{
		// A copy of data/ with the seed fixed and the given "file key column value" changes.
		internal static string Data(params (string file, string key, int column, string value)[] changes)
		{
			string dir = Directory.CreateTempSubdirectory("interplanetary-data-").FullName;
			string source = Path.Combine(HostRun.RepoRoot, "data");
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(dir, Path.GetRelativePath(source, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			foreach ((string file, string key, int column, string value) c in changes.Append(("solar_system_generation_rules.txt", "random_seed", 1, "26")))
			{
				string path = Path.Combine(dir, "Data", c.file);
				string[] lines = File.ReadAllLines(path);
				for (int i = 0; i < lines.Length; i++)
				{
					string[] cells = lines[i].Split('\t');
					if (cells[0] == c.key) { cells[c.column] = c.value; lines[i] = string.Join("\t", cells); }
				}
				File.WriteAllLines(path, lines);
			}
			return dir;
		}

		// The railgun slug (column 1 of projectile_values.txt): fast, planet-wide, of the given damage to
		// buildings and to city population.
		internal static (string, string, int, string)[] Railgun(int damage, int population)
		{
			return new[]
			{
				("projectile_values.txt", "min_velocity", 1, "30"),
				("projectile_values.txt", "radius", 1, "1000"),
				("projectile_values.txt", "damage", 1, damage.ToString()),
				("projectile_values.txt", "damage_to_population", 1, population.ToString()),
			};
		}

		internal static string Run(string commands, string data, int timeoutSeconds = 300)
		{
			return HostRun.Run(commands, null, timeoutSeconds, data: data);
		}

		static List<string[]> Screens(string output) { return HotseatTests.Screens(output); }

		static bool Clickable(string[] screen, string name)
		{
			return screen.Last().StartsWith("clickable: ") && screen.Last().Substring(11).Split(", ").Contains(name);
		}

		// From the main menu into a game of Alice and Bob; Alice's turn is on.
		internal const string Start = "click Hotseat\nrun 2\ntype PlayerName1 Alice\ntype PlayerName2 Bob\nclick StartGame\nrun 10\n";

		// The first click only reminds of research; the second ends the turn.
		internal const string EndTurn = "click EndTurn\nclick EndTurn\nrun 2\n";

		// A click in the 3D world where the pointer is (select, place, aim).
		internal const string WorldClick = "click InputManager(Clone)\nrun 5\n";

		// In the build view: a building from the build menu, held over an object (a city, a building) until
		// the preview links to its power grid, then put down DX DY pixels off it.
		static string PlaceBy(string target, string building, int dx, int dy)
		{
			return "click " + building + "\npoint " + target + "\nrun 30\npoint " + target + " " + dx + " " + dy + "\nrun 5\n" + WorldClick;
		}

		// Alice's first turn in the build view: a railgun by her city Basalt.
		internal static readonly string AliceBuildsARailgun = "key B\nrun 90\n" + PlaceBy("Basalt*", "Railgun", 0, 40);

		// Round 2 for Alice: the railgun from the targeting view at Bob's planet.
		internal const string AliceFires = "key T\nrun 60\nclick Weapon1\nrun 5\npoint \"PlayerPlanet 2\"\nrun 5\n" + WorldClick;

		// Alice builds a railgun by her city and researches Materials (+10% material, and a morale
		// modifier beside a morale yield, of which the modifier is shown); both end their turns. After
		// the action phase the railgun is built and the research done; she fires at Bob's planet. The
		// slug hits, Bob's cities fall to ruins, he is out and Alice has won.
		[Fact]
		public void ATwoPlayerGameIsPlayedThroughBuildingResearchAndShotsToVictory()
		{
			string output = Run(Start + AliceBuildsARailgun + "screen\n" +
				"key Y\nrun 30\nclick Materials\nrun 5\nscreen\nclick EndTurn\nrun 2\n" + EndTurn +
				"until \"Turn: 2\"\nrun 2\nkey T\nrun 60\nscreen\n" + AliceFires + "screen\n" +
				EndTurn + "screen\n" + EndTurn + "until Victory\nrun 2\nscreen\nclick MainMenu\nscreen\n", Data(Railgun(200, 100).Concat(new[]
				{ ("tech_tree.txt", "morale_global_modifier", 1, "1.5"), ("tech_tree.txt", "morale_global_yield", 1, "3") }).ToArray()));
			List<string[]> s = Screens(output);

			Assert.Equal(7, s.Count);
			// The railgun is put down under construction and paid: 560 - 60 material, 160 - 40 energy.
			Assert.Contains("pointer on Basalt: 0, Planet 0: 862 784", output);
			Assert.Contains("label: Build", s[0]);
			Assert.Contains("label: 500", s[0]);
			Assert.Contains("label: 120", s[0]);
			Assert.Equal(2, s[0].Count(l => l == "label: Railgun"));
			// Research: Materials is chosen, so one click ends the turn.
			Assert.Contains("label: Materials", s[1]);
			Assert.Contains("label: Material Boost: 10 %", s[1]);
			Assert.Contains("label: Morale Boost: 50 %", s[1]);
			Assert.Contains("label: 1 turns left", s[1]);
			// Round 2: the research is done and the cities' 60 material a turn became 66.
			Assert.Contains("label: Turn: 2", s[2]);
			Assert.Contains("label: Technology research finished!", s[2]);
			Assert.Contains("label: No technology in research", s[2]);
			Assert.Contains("label: +66 / t", s[2]);
			Assert.Contains("label: 566", s[2]);
			// The railgun is built, on the grid, and listed in the targeting view.
			Assert.Contains("label: Targeting", s[2]);
			Assert.Contains("label: Railgun: #1", s[2]);
			Assert.True(Clickable(s[2], "Weapon1"));
			// Aimed and paid (20 energy a shot).
			Assert.Contains("label: Targeting Completed", s[3]);
			// Bob's turn, then the action phase: the hit ends his cities and the game.
			Assert.Contains("label: Bob's turn.", s[4]);
			Assert.Equal(new[] { "scene: VictoryScreen", "label: Victory", "label: Alice", "label: Main menu", "clickable: MainMenu" }, s[5]);
			// Its Main menu button leads back to the main menu.
			Assert.StartsWith("scene: MainMenu", s[6][0]);
			Assert.True(Clickable(s[6], "Hotseat"));
		}

		// Round 1: Alice builds a railgun and a telescope, selects the telescope (its inspector) and links
		// it to the railgun with Connect, builds a mine and sells it back. Bob builds a flak, a shield and
		// a mine by his city. Round 2: Alice fires; Bob, with no intelligence, sees only Alice's cities. The
		// flak stops one part of the split slug and the shield another; the third destroys Bob's mine
		// (ruins) and damages the defences. Round 3: Alice's telescope shows Bob's defences; she turns the
		// camera over his planet's pole and marks his flak as a target. Bob repairs it and clears the ruins.
		[Fact]
		public void BuildingsAreInspectedConnectedSoldDefendedRepairedAndCleared()
		{
			string data = Data(Railgun(104, 1).Concat(new[]
			{
				("building_values.txt", "defence_intercept_probability", 7, "100"),
				("building_values.txt", "defence_intercept_probability", 8, "100"),
				("building_values.txt", "building_range_radius", 7, "100"),
				("building_values.txt", "building_range_radius", 8, "100"),
				("tech_tree.txt", "tech_points", 4, "0"),
			}).ToArray());
			string output = Run(Start + AliceBuildsARailgun +
				"click Telescope\npoint Basalt* 0 -60\nrun 5\n" + WorldClick + WorldClick + "screen\n" +
				"click Connect\nrun 2\npoint Basalt* 0 40\nmousebutton 0\n" + WorldClick +
				"click Mine\npoint Basalt* 60 0\nrun 5\n" + WorldClick + WorldClick + "screen\nclick Sell\nrun 5\nscreen\n" + EndTurn +
				"key B\nrun 90\n" + PlaceBy("Northgate*", "Flak", 0, 40) + PlaceBy("Northgate*", "Shield", 0, -40) +
				PlaceBy("Northgate*", "Mine", 40, 0) + "screen\n" + EndTurn +
				"until \"Turn: 2\"\nrun 2\n" + AliceFires + EndTurn + "key I\nrun 200\nscreen\n" + EndTurn +
				"until \"Turn: 3\"\nrun 2\nscreen\nkey I\nrun 200\nscreen\nhold W\nrun 80\nrelease W\nrun 30\npoint DEFENCE_KINETIC*\n" + WorldClick + "screen\n" +
				"click SetAsTarget\nrun 2\nscreen\n" + EndTurn + "screen\nkey B\nrun 200\npoint DEFENCE_KINETIC*\n" + WorldClick +
				"screen\nclick Repair\nrun 5\nscreen\npoint RUINS*\n" + WorldClick + "screen\nclick ClearRuins\nrun 5\nscreen\n", data);
			List<string[]> s = Screens(output);

			Assert.Equal(14, s.Count);
			// The telescope's inspector: its name, text, values and buttons.
			Assert.Contains("label: Telescope", s[0]);
			Assert.Contains("label: Intelligence generation: 20 per turn", s[0]);
			Assert.Contains("label: Energy consumption: 10 per turn", s[0]);
			Assert.True(new[] { "Sell", "Repair", "Connect", "ClearConnections", "CloseInspector" }.All(b => Clickable(s[0], b)));
			// The mine's inspector (560 material less the railgun, telescope and mine; 160 energy less 40,
			// 40 and 20); selling it while under construction gives back all it cost.
			Assert.Contains("label: Raw material mined: 10 per turn", s[1]);
			Assert.Contains("label: 400", s[1]);
			Assert.Contains("label: 60", s[1]);
			Assert.Contains("label: Building sold", s[2]);
			Assert.Contains("label: 440", s[2]);
			Assert.Contains("label: 80", s[2]);
			// Bob's three buildings are paid: 560 - 60 - 100 - 40 material.
			Assert.Contains("label: 360", s[3]);
			// Round 2, Bob's intelligence view: with no intelligence he sees Alice's cities, not her buildings.
			Assert.Contains("label: Intelligence", s[4]);
			Assert.Contains("label: Vision: 0", s[4]);
			Assert.Contains("label: Basalt", s[4]);
			Assert.DoesNotContain("label: Telescope", s[4]);
			Assert.DoesNotContain("label: Railgun", s[4]);
			// Round 3, Alice's event log: the defences stopped two parts, the third hit.
			Assert.Contains("label: Railgun Slug intercepted by Flak", s[5]);
			Assert.Contains("label: Railgun Slug intercepted by Shield", s[5]);
			Assert.Contains("label: Railgun Slug hit enemy Mine", s[5]);
			Assert.Contains("label: ENEMY BUILDING DESTROYED!", s[5]);
			// Her telescope (20 intelligence: it counts only when powered, so the Connect link holds) now
			// shows Bob's defences, and one becomes her target.
			Assert.Contains("label: Intelligence: 20", s[6]);
			Assert.Contains("label: Flak", s[6]);
			Assert.Contains("label: Shield", s[6]);
			Assert.Contains("label: Set as Target", s[7]);
			Assert.Contains("label: Building targeted", s[8]);
			// Bob's event log.
			Assert.Contains("label: Flak intercepted ", s[9]);
			Assert.Contains("label: Shield intercepted ", s[9]);
			Assert.Contains("label: Mine DESTROYED!", s[9]);
			Assert.Contains("label: Flak DAMAGED!", s[9]);
			// The damaged flak's inspector shows its interception probability; it is repaired for 10 energy and 20 material.
			Assert.Contains("label: Success rate: 100 %", s[10]);
			Assert.Contains(s[10], l => l.StartsWith("label: Hitpoints: ") && l != "label: Hitpoints: 120");
			Assert.Contains("label: 160", s[10]);
			Assert.Contains("label: 490", s[10]);
			Assert.Contains("label: Building repaired", s[11]);
			Assert.Contains("label: 150", s[11]);
			Assert.Contains("label: 470", s[11]);
			// The mine's ruins are cleared for 10 energy and 10 material.
			Assert.True(Clickable(s[12], "ClearRuins"));
			Assert.Contains("label: 140", s[13]);
			Assert.Contains("label: 460", s[13]);
			Assert.False(Clickable(s[13], "ClearRuins"));
		}
	

		// A missile from the targeting view: its trajectory toward a planet, then the planet, then (in the
		// intelligence view the camera flies to) a spot on its surface.
		static string LauncherFiresAt(string planet)
		{
			return "key T\nrun 60\nclick Weapon1\nrun 5\npoint \"" + planet + "\"\nrun 5\n" + WorldClick +
				"point \"" + planet + "\"\nrun 2\n" + WorldClick + "run 200\npoint \"" + planet + "\"\n" + WorldClick;
		}

		// Three players. Alice turns her build view over her planet's pole, puts a solar farm there and a
		// missile launcher beside it, on its grid. Round 2: she sets the time slider (the shot's delay)
		// and fires at Bob; his cities fall, he is out, and round 3 goes from Alice to Carol. Alice fires
		// at Carol; when Carol is out too, Alice has won. The missile (column 2) is fast, homes in from
		// 400 away and ends every city of the planet it hits; Missiles is researched from the start.
		[Fact]
		public void InAThreePlayerGameADefeatedPlayerIsOutAndTheLastOneLeftWins()
		{
			string data = Data(
				("tech_tree.txt", "tech_points", 3, "0"),
				("projectile_values.txt", "min_velocity", 2, "30"),
				("projectile_values.txt", "seeking_range", 2, "400"),
				("projectile_values.txt", "radius", 2, "1000"),
				("projectile_values.txt", "damage_to_population", 2, "100"));
			string start = "click Hotseat\nclick AddPlayer\nrun 2\ntype PlayerName1 Alice\ntype PlayerName2 Bob\ntype PlayerName3 Carol\nclick StartGame\nrun 10\n";
			string output = Run(start + "key B\nrun 90\nhold W\nrun 80\nrelease W\nrun 30\n" +
				"click Solarfarm\npoint \"PlayerPlanet 1\"\nrun 5\n" + WorldClick + PlaceBy("\"PlayerPlanet 1\"", "Launcher", 0, 60) +
				EndTurn + EndTurn + EndTurn + "until \"Turn: 2\"\nrun 2\nkey T\nrun 60\nslide TimeSlider 0.25\nrun 2\nscreen\n" +
				LauncherFiresAt("PlayerPlanet 2") + "screen\n" + EndTurn + EndTurn + EndTurn +
				"until \"Turn: 3\"\nrun 2\nscreen\n" + LauncherFiresAt("PlayerPlanet 3") + EndTurn + "screen\n" + EndTurn +
				"until Victory\nrun 2\nscreen\n", data);
			List<string[]> s = Screens(output);

			Assert.Equal(5, s.Count);
			// The slider at a quarter reads 50 %: the shot leaves half a second into the action phase.
			Assert.Contains("label: 50 %", s[0]);
			Assert.Contains("label: Launcher: #1", s[0]);
			Assert.Contains("Targeting DoubleClickCollider", output);
			Assert.Contains("Targeting spot set.", output);
			Assert.Contains("label: Targeting Completed", s[1]);
			// Round 3: Bob is out; the slider is back at 0; after Alice comes Carol.
			Assert.Contains("label: Turn: 3", s[2]);
			Assert.Contains("label: Player Bob has been defeated.", s[2]);
			Assert.Contains("label: 0 %", s[2]);
			Assert.Contains("label: Next player", s[2]);
			Assert.Contains("label: Carol's turn.", s[3]);
			Assert.Contains("label: End turn", s[3]);
			Assert.Equal(new[] { "scene: VictoryScreen", "label: Victory", "label: Alice", "label: Main menu", "clickable: MainMenu" }, s[4]);
		}

		// The time slider previews the planets from where they stopped: at 0.5 and 1 Bob's planet moves
		// along its orbit, back at 0 it is where it was. Alice's end of turn puts it back, so Bob's preview
		// starts from the same place. Round 2 starts where the action phase left the planets, not where
		// round 1 began.
		[Fact]
		public void TheTimeSliderMovesThePlanetsFromWhereTheyStopped()
		{
			const string Preview = "key T\nrun 300\npoint \"PlayerPlanet 2\"\nslide TimeSlider 0.5\nrun 2\npoint \"PlayerPlanet 2\"\n" +
				"slide TimeSlider 1\nrun 2\npoint \"PlayerPlanet 2\"\nslide TimeSlider 0\nrun 2\npoint \"PlayerPlanet 2\"\n";
			string output = Run(Start + Preview + "slide TimeSlider 0.5\nrun 2\n" + EndTurn + Preview + EndTurn +
				"until \"Turn: 2\"\nrun 2\n" + Preview, Data());
			string[] at = output.Split('\n').Where(l => l.StartsWith("pointer on PlayerPlanet 2: ")).ToArray();

			Assert.Equal(12, at.Length);
			for (int turn = 0; turn < 12; turn += 4)
			{
				Assert.Equal(3, at.Skip(turn).Take(3).Distinct().Count());
				Assert.Equal(at[turn], at[turn + 3]);
			}
			Assert.NotEqual(at[0], at[8]);
		}

		// The event log lists the tutorial event: hovering shows its text, a click opens the in-game
		// tutorial, the window of all events lists it with its turn, and a right click dismisses it. The
		// overlay opens the orbit-lines checkbox; a resource bar has its tooltip. A right click drops the
		// building being placed (on the railgun's spot of the first test), so the next click puts nothing
		// down; a double click on Bob's planet flies the camera there (his cities, in the intelligence view).
		[Fact]
		public void TheEventLogTutorialTooltipsOverlayAndMouseWork()
		{
			string output = Run(Start + "hover Event0 on\nrun 30\nscreen\nhover Event0 off\nclick Event0\nrun 5\nscreen\n" +
				"click CloseTutorial\nrun 5\nclick AllEventsToggler\nrun 5\nscreen\nclick CloseAllEvents\nrun 5\n" +
				"rightclick Event0\nrun 5\nscreen\nclick Overlay\nrun 2\nclick PlanetOrbits\nrun 2\nhover EnergyBar on\nrun 60\nscreen\n" +
				"hover EnergyBar off\nkey B\nrun 90\nclick Mine\npoint Basalt* 0 40\nrun 5\nrightclick InputManager(Clone)\nrun 5\n" + WorldClick + "screen\n" +
				"key O\nrun 100\npoint \"PlayerPlanet 2\"\ndoubleclick InputManager(Clone)\nrun 200\nscreen\n", Data());
			List<string[]> s = Screens(output);

			Assert.Equal(7, s.Count);
			Assert.Contains("label: Tutorial", s[0]);
			Assert.Contains("label: Basics of Interplanetary gameplay\\n and core concepts", s[0]);
			Assert.True(Clickable(s[0], "Event0"));
			Assert.True(Clickable(s[1], "CloseTutorial"));
			Assert.Contains("label: Navigation", s[1]);
			Assert.True(Clickable(s[2], "PastEvent(Clone)"));
			Assert.Contains("label: Turn: 0", s[2]);
			Assert.False(Clickable(s[3], "Event0"));
			Assert.Contains("label: PlanetOrbits", s[4]);
			Assert.Contains("label: The amount of energy we have left: 160", s[4]);
			Assert.Contains("label: Build", s[5]);
			Assert.Contains("label: 560", s[5]);
			Assert.Contains("label: 160", s[5]);
			Assert.Contains("label: Intelligence", s[6]);
			Assert.Contains("label: Northgate", s[6]);
		}
	}
}
