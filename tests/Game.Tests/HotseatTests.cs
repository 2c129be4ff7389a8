/*
 * Drives the host through scripted command strings (clicks, typed text, frame runs and `screen`
 * dumps) with HostRun.Run, then cuts its output into screens and checks their labels and
 * clickables. Screens splits the output into blocks, each running from a "scene: " line to the
 * next "clickable: " line. StartGame builds the shared prefix from the main menu into a running
 * hotseat game, and EndTurn is appended once per player to pass the turn on. The tests cover lobby
 * counts and names, starting resources, the next round's resources, and camera views with planet
 * owner labels.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

namespace Game.Tests
{
	// The hotseat jobs, each from the host's start at the main menu. Values follow data/Data: three
	// cities of 30 population (+1 a round), 20 material and 20 energy each; 500 start material, 100
	// base energy.
	public class HotseatTests
	{
		/// <summary>
		/// Indexed by player position, so StartGame and the tests take at most three players; a
		/// fourth would make Names[3] throw IndexOutOfRangeException.
		/// </summary>
		static readonly string[] Names = { "Alice", "Bob", "Carol" };

		// Each `screen` of a run, as its lines.
		internal static List<string[]> Screens(string output)
		{
			// Holds each finished block as an array; `current` is null whenever no "scene: " line
			// has opened a block.
			List<string[]> screens = new List<string[]>();
			List<string> current = null;
			foreach (string line in output.Split('\n').Select(l => l.TrimEnd('\r')))
			{
				// A "scene: " line always opens a fresh block and drops any unfinished one, and
				// lines outside a block are skipped.
				if (line.StartsWith("scene: ")) current = new List<string> { line };
				else if (current != null) current.Add(line);
				// This runs after the line was added, so the "clickable: " line is kept as the
				// block's last element, which the tests read with Last(); a block still open at
				// the end of the output is not returned.
				if (current != null && line.StartsWith("clickable: ")) { screens.Add(current.ToArray()); current = null; }
			}
			return screens;
		}

		/// <summary>
		/// Counts exact whole-line matches, so a name inside a longer label such as "Alice's turn."
		/// is not counted.
		/// </summary>
		static int Count(string[] screen, string line) { return screen.Count(l => l == line); }

		// From the main menu into a game of `players` named players; the first player's turn is on.
		static StringBuilder StartGame(int players)
		{
			StringBuilder c = new StringBuilder("click Hotseat\n");
			// The lobby starts with two players (the setup test sees "label: 2"), so two players
			// need no click and three need one.
			for (int i = 2; i < players; i++) c.Append("click AddPlayer\n");
			c.Append("run 2\n");
			// Name fields are numbered from 1, so player i types into PlayerName(i+1).
			for (int i = 0; i < players; i++) c.Append("type PlayerName" + (i + 1) + " " + Names[i] + "\n");
			// The closing `screen` makes s[0] of every run the first player's turn.
			c.Append("click StartGame\nrun 10\nscreen\n");
			return c;
		}

		// The first click only reminds of research; the second ends the turn.
		const string EndTurn = "click EndTurn\nclick EndTurn\nrun 2\n";

		[Fact]
		public void TheHotseatSetupChangesThePlayerCountAndNames()
		{
			// Counts go 2, then 4 after three AddPlayer clicks, then 3 after one RemovePlayer,
			// then 2 after two more RemovePlayer clicks; Back ends on the main menu, so five
			// screens come out.
			string output = HostRun.Run("click Hotseat\nrun 2\nscreen\n" +
				"click AddPlayer\nclick AddPlayer\nclick AddPlayer\nrun 2\nscreen\n" +
				"click RemovePlayer\ntype PlayerName1 Alice\ntype PlayerName3 Carol\nscreen\n" +
				"click RemovePlayer\nclick RemovePlayer\nscreen\nclick Back\nscreen");
			List<string[]> s = Screens(output);

			Assert.Equal(5, s.Count);
			Assert.Equal("scene: HotseatLobby", s[0][0]);
			Assert.Contains("label: 2", s[0]);
			Assert.Contains("label: Player 2", s[0]);
			Assert.DoesNotContain("label: Player 3", s[0]);
			Assert.Contains("clickable: RemovePlayer, AddPlayer, StartGame, Back", s[0]);
			Assert.Contains("label: 4", s[1]);
			Assert.Contains("label: Player 4", s[1]);
			Assert.Contains("label: 3", s[2]);
			Assert.Contains("label: Alice", s[2]);
			Assert.Contains("label: Player 2", s[2]);
			Assert.Contains("label: Carol", s[2]);
			// RemovePlayer takes away the last slot, so Player 4 is gone while the typed names of
			// players 1 and 3 remain.
			Assert.DoesNotContain("label: Player 4", s[2]);
			Assert.Contains("label: 2", s[3]);
			// Carol was player 3, so her name goes when the count drops to two.
			Assert.DoesNotContain("label: Carol", s[3]);
			Assert.Equal("scene: MainMenu", s[4][0]);
		}

		[Theory]
		[InlineData(2)]
		[InlineData(3)]
		public void TheGameStartsWithAHomePlanetAndCitiesForEachPlayer(int players)
		{
			StringBuilder c = StartGame(players);
			// After the start screen, each EndTurn plus `screen` shows the next player, which
			// gives `players` screens in total.
			for (int i = 1; i < players; i++) c.Append(EndTurn + "screen\n");
			List<string[]> s = Screens(HostRun.Run(c.ToString()));

			Assert.Equal(players, s.Count);
			for (int i = 0; i < players; i++)
			{
				Assert.Equal("scene: GameScene", s[i][0]);
				Assert.Contains("label: " + Names[i], s[i]);
				Assert.Contains("label: " + Names[i] + "'s turn.", s[i]);
				Assert.Contains("label: Turn: 1", s[i]);
				// Energy: 100 base plus three cities at 20 each gives 160.
				Assert.Contains("label: 160", s[i]);
				// Material: 500 at the start plus three cities at 20 each gives 560.
				Assert.Contains("label: 560", s[i]);
				// Population: three cities at 30 give 90M, growing by +1 each, which is +3M a
				// turn.
				Assert.Contains("label: 90M ( + 3M / t )", s[i]);
				Assert.Contains("label: " + (i == players - 1 ? "End turn" : "Next player"), s[i]);
				// The last line is the clickable list; exactly three city population objects must
				// be in it.
				Assert.Equal(3, s[i].Last().Split(", ").Count(n => n.EndsWith("CityPopulation(Clone)")));
			}
		}

		[Theory]
		[InlineData(2)]
		[InlineData(3)]
		public void AfterTheActionPhaseTheNextRoundComputesTheResources(int players)
		{
			StringBuilder c = StartGame(players);
			for (int i = 0; i < players; i++) c.Append(EndTurn);
			// The first `screen` comes right after the last turn ends, during the action phase;
			// 720 frames then let the phase finish before the next round's screen.
			c.Append("screen\nrun 720\nscreen\n");
			List<string[]> s = Screens(HostRun.Run(c.ToString()));

			Assert.Equal(3, s.Count);
			Assert.Contains("label: 560", s[0]);
			// During the action phase nothing offers EndTurn and the "Turn: 1" label is gone.
			Assert.DoesNotContain(s[1], l => l.Contains("EndTurn") || l == "label: Turn: 1");
			Assert.Contains("label: " + Names[0], s[2]);
			Assert.Contains("label: Turn: 2", s[2]);
			// 560 plus another 3 × 20 from the cities gives 620, and energy stays at 160, so
			// energy is not carried over while material is.
			Assert.Contains("label: 620", s[2]);
			Assert.Contains("label: 160", s[2]);
			// Population grows 90 + 3 = 93M.
			Assert.Contains("label: 93M ( + 3M / t )", s[2]);
			Assert.Contains(s[2], l => l.StartsWith("clickable: ") && l.Contains("EndTurn"));
		}

		[Theory]
		[InlineData(2)]
		[InlineData(3)]
		public void ViewsCameraAndPlanetOwnerNames(int players)
		{
			StringBuilder c = StartGame(players);
			// s[0] is StartGame's screen in Overview; holding zoom out for 120 frames gives s[1]
			// (Targeting) and the longer zoom-in hold gives s[2] (Build).
			c.Append("hold KeypadMinus\nrun 120\nrelease KeypadMinus\nrun 70\nscreen\n");
			c.Append("hold KeypadPlus\nrun 400\nrelease KeypadPlus\nrun 70\nscreen\n");
			// Each view key gives one screen, s[3] to s[7], in the order of `views` below.
			foreach (string key in new[] { "I", "Y", "O", "B", "T" }) c.Append("key " + key + "\nrun 30\nscreen\n");
			c.Append("run 90\n");
			// Sweep the pointer from the sun outward over every orbit: a player planet's owner shows.
			for (int x = 960; x <= 1920; x += 24) c.Append("mouse " + x + " 540\nrun 13\nscreen\n");
			List<string[]> s = Screens(HostRun.Run(c.ToString()));

			Assert.Contains("label: Overview", s[0]);
			Assert.Contains("label: Targeting", s[1]);
			Assert.Contains("label: Build", s[2]);
			string[] views = { "Intelligence", "Tech Tree", "Overview", "Build", "Targeting" };
			for (int i = 0; i < views.Length; i++) Assert.Contains("label: " + views[i], s[3 + i]);
			// The sweep screens follow the 3 + 5 = 8 screens before them; x steps from 960 to 1920
			// by 24, which makes 41 of them.
			List<string[]> sweep = s.Skip(3 + views.Length).ToList();
			// The current player's name label is already on each game screen, so two matches means
			// the hover label on that player's own planet shows as well.
			Assert.Contains(sweep, screen => Count(screen, "label: " + Names[0]) == 2);
			// Other players' names have no such baseline label, so one match on any sweep screen
			// is enough.
			for (int i = 1; i < players; i++) Assert.Contains(sweep, screen => screen.Contains("label: " + Names[i]));
		}
	}
}
