using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	// A hotseat game of two AI players, run from the host's start (GameHost.Program.Run) in this
	// process. The game's assemblies are loaded afresh into a load context of their own, so this run
	// has its own engine and Initialization state and leaves the other Engine tests' state alone
	// (the process-wide console, HOME and certificate policy are put back).
	[Collection("Engine")]
	public class AiTests
	{
		static readonly string[] GameAssemblies = { "Host", "Game", "UnityEngine", "NGUI", "DecalSystem", "SGT", "Lidgren.Network", "NLog", "ServiceStack.Text", "Mono.Nat" };
		static readonly string[] AiTechs = { "tech_missile", "tech_asteroid", "tech_science", "tech_shield", "tech_counter", "tech_energy3", "tech_material2", "tech_material", "tech_population" };
		const int Seed = 1;
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		internal sealed class GameContext : AssemblyLoadContext
		{
			public GameContext() : base("ai-game") { }

			protected override Assembly Load(AssemblyName name)
			{
				return GameAssemblies.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
			}
		}

		// The typed commands: the host asks for each line on its own thread, between frames.
		sealed class Script : TextReader
		{
			readonly Func<string> m_next;
			public Script(Func<string> next) { m_next = next; }
			public override string ReadLine() { return m_next(); }
		}

		// One look at a player between commands.
		record PlayerLook(string Name, int Material, int Energy, string Research, string[] Researched, string[] Buildings, int UnpoweredBuilt, int Population, int Projectiles);
		record Look(int Round, string Status, PlayerLook[] Players);

		readonly ITestOutputHelper m_out;
		public AiTests(ITestOutputHelper output) { m_out = output; }

		// Runs the host's start in the given load context on the commands that next hands out (null ends the
		// run), with home as HOME; returns what it printed. The home folder is deleted afterwards.
		internal static string Run(GameContext context, string home, string data, Func<string> next)
		{
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			string oldHome = Environment.GetEnvironmentVariable("HOME");
			RemoteCertificateValidationCallback oldPolicy = ServicePointManager.ServerCertificateValidationCallback;
			try
			{
				Console.SetOut(output);
				Environment.SetEnvironmentVariable("HOME", home);
				Type program = context.LoadFromAssemblyName(new AssemblyName("Host")).GetType("GameHost.Program");
				program.GetMethod("Run").Invoke(null, new object[] { new[] { "--data", data }, new Script(next) });
			}
			finally
			{
				Console.SetOut(console);
				Environment.SetEnvironmentVariable("HOME", oldHome);
				ServicePointManager.ServerCertificateValidationCallback = oldPolicy;
				Directory.Delete(home, true);
			}
			return output.ToString();
		}

		[Fact]
		public void TwoAiPlayersResearchBuildLinkAimAndFireRoundAfterRound()
		{
			GameContext context = new GameContext();
			Assembly game = context.LoadFromAssemblyName(new AssemblyName("Game"));
			Type managerType = game.GetType("GameManager"), building = game.GetType("BaseBuilding"), projectile = game.GetType("BaseProjectile");
			Type engineObject = context.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.Object");
			dynamic Manager() { return managerType.GetProperty("GetCurrentGameManager").GetValue(null); }

			Look Observe()
			{
				dynamic m = Manager();
				dynamic[] flying = ((object[])engineObject.GetMethod("FindObjectsOfType", new[] { typeof(Type) }).Invoke(null, new object[] { projectile })).Cast<dynamic>().ToArray();
				List<PlayerLook> players = new List<PlayerLook>();
				foreach (dynamic p in m.GetAllPlayers())
				{
					List<string> buildings = new List<string>();
					int unpowered = 0, population = 0;
					foreach (dynamic go in p.m_playerAICore.GetBuildingList())
					{
						dynamic b = go.GetComponent(building);
						buildings.Add(b.BuildingType.ToString());
						if (b.BuildingType.ToString() != "UNDER_CONSTRUCTION" && !b.IsBuildingPowered()) unpowered++;
						population += b.Population;
					}
					string owner = p.PlayerNetworkID.ToString();
					players.Add(new PlayerLook(p.GetPlayerListName(), p.GetPlayerMaterial(), p.GetPlayerEnergy(), p.GetPlayerCurrentResearch()?.ID,
						AiTechs.Where(t => p.GetPlayerDataHandler().GetTechNode(t).IsResearched()).ToArray(), buildings.ToArray(), unpowered, population,
						flying.Count(f => f.OriginOwnerNetworkID.ToString() == owner)));
				}
				return new Look(m.GetCurrentGameRound(), managerType.GetField("m_currentTurnStatus", Private).GetValue(m).ToString(), players.ToArray());
			}

			Queue<string> start = new Queue<string>(new[] { "click Hotseat", "run 2", "type PlayerName1 Ada", "type PlayerName2 Bea" });
			List<Look> looks = new List<Look>();
			int step = 0;
			string Next()
			{
				if (start.Count > 0) return start.Dequeue();
				if (step++ == 0)
				{
					// The game manager is made on first use and lives on into the game scene, where
					// GameStart's InitGameManager -> InitPlayers reads the switch.
					managerType.GetField("m_AIisEnabled", Private).SetValue(Manager(), true);
					return "click StartGame";
				}
				if (step == 2)
				{
					// The AI's own account of its turns (AICore's debugging switch) goes to the log.
					foreach (object p in Manager().GetAllPlayers())
					{
						object ai = p.GetType().GetField("m_playerAICore").GetValue(p);
						ai.GetType().GetField("m_debugEnabled", Private).SetValue(ai, true);
					}
				}
				Look look = Observe();
				looks.Add(look);
				return look.Round > 4 || step > 1000 ? null : "run 30";
			}

			string home = HostRun.NewHome();
			// The repo's data with a fixed solar system seed in place of "time", so the run repeats.
			string data = Path.Combine(home, "data");
			foreach (string file in Directory.GetFiles(Path.Combine(HostRun.RepoRoot, "data"), "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(data, Path.GetRelativePath(Path.Combine(HostRun.RepoRoot, "data"), file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			string rules = Path.Combine(data, "Data", "solar_system_generation_rules.txt");
			File.WriteAllText(rules, Regex.Replace(File.ReadAllText(rules), @"(?m)^random_seed\t.*$", "random_seed\t" + Seed));
			string log = Run(context, home, data, Next);
			foreach (Look l in looks.Where((l, i) => i == 0 || l.Round != looks[i - 1].Round || l.Status != looks[i - 1].Status))
				m_out.WriteLine("round " + l.Round + " " + l.Status + ": " + string.Join("; ", l.Players.Select(p => p.Name + " material " + p.Material + " energy " + p.Energy +
					" research " + p.Research + " population " + p.Population + " projectiles " + p.Projectiles + " buildings " + string.Join(",", p.Buildings))));
			m_out.WriteLine(string.Join("\n", log.Split('\n').Where(l => l.Contains("AI") || l.StartsWith("Building ") || l.StartsWith("Energy used"))));

			Assert.DoesNotContain("Exception", log);
			Assert.Contains("Player Ada is now AI.", log);
			Assert.Contains("Player Bea is now AI.", log);
			Assert.Equal(5, looks.Last().Round);

			// Round 0 passes at once: before the first round starts, the first AI's UpdateAI ends a turn
			// it never began. Each round from 1 to 4: both turns end by themselves, an action phase follows.
			string[] turns = log.Split("TurnStartAI initialized for Ada.").Skip(1).Select(t => "TurnStartAI initialized for Ada." + t).ToArray();
			Assert.Equal(5, turns.Length);
			for (int round = 1; round <= 4; round++)
			{
				Look before = looks.Last(l => l.Round == round - 1), after = looks.First(l => l.Round == round && l.Status == "ActionMode");
				string turn = turns[round - 1];
				int adaReady = turn.IndexOf("Ada(AI) ready."), beaReady = turn.IndexOf("Bea(AI) ready.");
				Assert.True(adaReady > 0 && beaReady > adaReady, "round " + round + ": both turns end");
				Assert.Contains("TurnStartAI initialized for Bea. Resources for building(material/energy): ", turn);
				string[] own = { turn.Substring(0, adaReady), turn.Substring(adaReady, beaReady - adaReady) };
				for (int i = 0; i < 2; i++)
				{
					PlayerLook was = before.Players[i], now = after.Players[i];
					// Research picked from the AI's list; new buildings, paid for in material.
					Assert.Contains(now.Research, AiTechs);
					Assert.Contains("Building ", own[i]);
					Assert.True(now.Buildings.Length > was.Buildings.Length, now.Name + " builds in round " + round);
					Match split = Regex.Match(turn, "TurnStartAI initialized for " + now.Name + @"\. Resources for building\(material/energy\): (\d+)/(\d+) .*Resources for shooting\(energy\): (\d+) ");
					Assert.True(split.Success && int.Parse(split.Groups[2].Value) > 0 && int.Parse(split.Groups[3].Value) > 0, now.Name + " splits its energy in round " + round);
					Assert.True(now.Material < int.Parse(split.Groups[1].Value), now.Name + " pays for its buildings in round " + round);
					// Its power grid links every finished building.
					Assert.Equal(0, now.UnpoweredBuilt);
					if (round >= 3)
					{
						// Its railguns, finished in round 3, are aimed in its turn and fire in the action phase.
						Assert.Contains("Energy used to shoot.", own[i]);
						Assert.Contains(looks.Where(l => l.Round == round && l.Status == "ActionMode"), l => l.Players[i].Projectiles > 0);
					}
				}
			}
			foreach (PlayerLook p in looks.Last().Players)
			{
				Assert.NotEmpty(p.Researched);
				foreach (string type in new[] { "CITY", "POWER_PLANT_SOLAR", "MINE_LAND", "WEAPON_RAILGUN" }) Assert.Contains(type, p.Buildings);
			}
		}
	}
}
