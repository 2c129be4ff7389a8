using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	// City projects in a hotseat game of Alice and Bob, from the host's start (GameplayTests' data with
	// its fixed seed; the Factory also yields 30 energy to its owner when done).
	public class CityProjectTests
	{
		// Alice's city Basalt, selected in the build view, opens its box.
		const string SelectBasalt = "key B\nrun 200\npoint Basalt*\nrun 5\n" + GameplayTests.WorldClick;

		// The box's name, population, work and science: the labels from the last "Basalt" on.
		static string[] Box(string[] screen) { return screen.Skip(screen.ToList().LastIndexOf("label: Basalt")).Take(4).ToArray(); }

		const string NextRound = GameplayTests.EndTurn + GameplayTests.EndTurn;

		// Alice opens Basalt's box and puts a Factory (30 work) in its first slot and a Laboratory in its
		// second; a second Laboratory is refused (one at once). Basalt's 30 work of round 1 finish the
		// Factory once: its 5 work reach the city and its 30 energy Alice. The Laboratory takes round 2's
		// work; the finished Factory is not produced again.
		[Fact]
		public void ACityProjectIsPickedFromItsCityBoxAndYieldsWhenDone()
		{
			string output = GameplayTests.Run(GameplayTests.Start + SelectBasalt + "screen\nclick CityProjectSlot00\nrun 2\nscreen\n" +
				"click Project1\nrun 2\nscreen\nclick CityProjectSlot01\nrun 2\nclick Project2\nrun 2\nclick CityProjectSlot02\nrun 2\nclick Project2\nrun 2\n" +
				NextRound + "until \"Turn: 2\"\nrun 2\n" + SelectBasalt + "screen\n" + NextRound + "until \"Turn: 3\"\nrun 2\n" + SelectBasalt + "screen\n",
				GameplayTests.Data(("projects.txt", "energy_yield_per_build", 1, "30")));
			List<string[]> s = HotseatTests.Screens(output);

			Assert.Equal(5, s.Count);
			// The box: name, population, work, science, no project yet, six slots.
			Assert.Equal(new[] { "label: Basalt", "label: 30", "label: 20", "label: 5" }, Box(s[0]));
			Assert.Contains("label: No ongoing project", s[0]);
			Assert.True(Enumerable.Range(0, 6).All(i => s[0].Last().Contains("CityProjectSlot0" + i)));
			// The first slot opens the list of projects.
			Assert.True(new[] { "label: Factory", "label: work need: 30", "label: Laboratory", "label: work need: 40" }.All(l => s[1].Contains(l)));
			Assert.Contains("Project2", s[1].Last());
			Assert.Contains("label: Has ongoing project", s[2]);
			Assert.Contains("There are already too many projects with this ID(project_lab, Laboratory).", output);
			// Round 2: the Factory's yield: 5 work in Basalt, 160 + 30 energy for Alice.
			Assert.Contains("label: Turn: 2", s[3]);
			Assert.Contains("label: 190", s[3]);
			Assert.Equal(new[] { "label: Basalt", "label: 31", "label: 5", "label: 5" }, Box(s[3]));
			// Round 3: the Laboratory took the work; energy is back to 160.
			Assert.Contains("label: 160", s[4]);
			Assert.Equal(new[] { "label: Basalt", "label: 32", "label: 0", "label: 5" }, Box(s[4]));
			Assert.Single(output.Split('\n').Where(l => l.StartsWith("Project succeeded.")));
		}
	}
}
