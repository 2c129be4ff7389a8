using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Game.Tests
{
	// LAN play between two host processes on this machine, each driven from the host's start. The
	// host process runs frames only while it works through typed commands, so the two sides are
	// stepped in turn (Pump) while the network does its part in real time.
	public class LanTests
	{
		// One host process: Do types commands, then `screen`, and waits for that screen.
		sealed class Side : IDisposable
		{
			readonly Process m_process;
			readonly StringBuilder m_output = new StringBuilder();
			int m_screens;

			public Side(string data = null)
			{
				m_process = HostRun.Start(HostRun.NewHome(), data);
				m_process.OutputDataReceived += (s, e) => Append(e.Data);
				m_process.ErrorDataReceived += (s, e) => Append(e.Data);
				m_process.BeginOutputReadLine();
				m_process.BeginErrorReadLine();
			}

			void Append(string line)
			{
				if (line == null) return;
				lock (m_output)
				{
					m_output.AppendLine(line);
					if (line.StartsWith("clickable:")) { m_screens++; Monitor.PulseAll(m_output); }
				}
			}

			public string Output { get { lock (m_output) return m_output.ToString(); } }

			// The last screen printed.
			public string Screen
			{
				get
				{
					string o = Output;
					int i = o.LastIndexOf("scene: ", StringComparison.Ordinal);
					return i < 0 ? "" : o.Substring(i);
				}
			}

			public string Do(params string[] commands)
			{
				lock (m_output)
				{
					int wanted = m_screens + 1;
					foreach (string c in commands) m_process.StandardInput.WriteLine(c);
					m_process.StandardInput.WriteLine("screen");
					m_process.StandardInput.Flush();
					DateTime end = DateTime.Now.AddSeconds(60);
					while (m_screens < wanted)
					{
						Assert.False(m_process.HasExited, "the host ended:\n" + m_output);
						Assert.True(DateTime.Now < end, "no screen came:\n" + m_output);
						Monitor.Wait(m_output, 200);
					}
				}
				return Screen;
			}

			public void Quit()
			{
				m_process.StandardInput.WriteLine("quit");
				m_process.StandardInput.Close();
				Assert.True(m_process.WaitForExit(30000), "the host did not quit:\n" + Output);
			}

			public void Dispose()
			{
				if (!m_process.HasExited)
				{
					try { m_process.StandardInput.WriteLine("quit"); m_process.StandardInput.Close(); } catch (Exception) { }
					if (!m_process.WaitForExit(20000)) m_process.Kill(true);
				}
				m_process.WaitForExit();
			}
		}

		// Runs frames on each side in turn until the condition holds (about 10 s of real time at most).
		static void Pump(Func<bool> until, string what, params Side[] sides)
		{
			for (int i = 0; i < 200; i++)
			{
				foreach (Side side in sides) side.Do("run 6");
				if (until()) return;
				Thread.Sleep(30);
			}
			StringBuilder outputs = new StringBuilder(what);
			foreach (Side side in sides) outputs.Append("\n--- a side's output:\n").Append(side.Output);
			Assert.Fail(outputs.ToString());
		}

		static void Pump(int rounds, params Side[] sides)
		{
			for (int i = 0; i < rounds; i++)
			{
				foreach (Side side in sides) side.Do("run 6");
				Thread.Sleep(30);
			}
		}

		// From the main menu into a hosted LAN session.
		static void Host(Side side, string session, string player, string password)
		{
			side.Do("click LAN", "type SessionName " + session, "type PlayerName " + player, "type SessionPassword " + password, "click HostGame", "run 2");
			Assert.Contains("scene: LANHostLobby", side.Screen);
		}

		[Fact]
		public void TheBrowserListsAHostedSessionAndRefreshFindsIt()
		{
			using (Side host = new Side())
			using (Side browser = new Side())
			{
				browser.Do("click LAN");
				Assert.DoesNotContain("Alpha", browser.Screen);
				Host(host, "Alpha", "Ann", "");
				Pump(10, host, browser);
				Assert.DoesNotContain("Alpha", browser.Screen);

				browser.Do("click Refresh");
				Pump(() => browser.Screen.Contains("label: Alpha - Ann (1)\n"), "Refresh did not find the session", host, browser);
				Assert.Contains("clickable: HostGame, JoinGame, Refresh, Back, Alpha", browser.Screen);

				// Back to the menu and in again: opening the browser finds it by itself.
				browser.Do("click Back", "run 2", "click LAN");
				Pump(() => browser.Screen.Contains("label: Alpha - Ann (1)\n"), "the reopened browser did not list the session", host, browser);
			}
		}

		[Fact]
		public void APlayerJoinsAProtectedSessionAndLeavesIt()
		{
			using (Side host = new Side())
			using (Side guest = new Side())
			{
				Host(host, "Beta", "Ann", "secret");
				guest.Do("click LAN", "type PlayerName Bob");
				Pump(() => guest.Screen.Contains("label: Beta - Ann (1) [password]\n"), "the session was not listed", host, guest);
				Pump(10, host, guest);

				string prompt = guest.Do("click Beta", "click JoinGame");
				Assert.Contains("label: Password:", prompt);
				string refused = guest.Do("type JoinPassword guess", "click PasswordOK", "run 2");
				Assert.Contains("label: Wrong password!", refused);
				Assert.Contains("scene: LANMainLobby", refused);

				guest.Do("type JoinPassword secret", "click PasswordOK", "run 2");
				Assert.Contains("scene: LANGuestLobby", guest.Screen);
				Pump(() => host.Screen.Contains("label: Bob\n") && guest.Screen.Contains("label: Ann\n") && guest.Screen.Contains("label: Bob\n"),
					"the lobbies did not list both players", host, guest);
				Assert.Contains("label: Ann\n", host.Screen);

				guest.Do("click Leave");
				Pump(() => !host.Screen.Contains("label: Bob\n"), "the host's list kept the guest", host, guest);
				Assert.Contains("label: Ann\n", host.Screen);
				Pump(() => guest.Screen.Contains("scene: LANMainLobby"), "the guest did not go back to the browser", host, guest);
			}
		}

		// A LAN game of Ann (host) and Bob (guest), from the main menu to the first turn on both. With
		// a browser, Cy has the LAN list open, and Bob opens the list and goes back before joining.
		static void StartGame(Side host, Side guest, Side browser = null)
		{
			Host(host, "Gamma", "Ann", "");
			if (browser != null)
			{
				browser.Do("click LAN");
				guest.Do("click LAN");
				Pump(() => browser.Screen.Contains("label: Gamma - Ann (1)\n") && guest.Screen.Contains("label: Gamma - Ann (1)\n"), "the session was not listed", host, guest, browser);
				Pump(10, host, guest, browser);
				guest.Do("click Back", "run 2");
			}
			guest.Do("click LAN", "type PlayerName Bob");
			Pump(() => guest.Screen.Contains("label: Gamma - Ann (1)\n"), "the session was not listed", host, guest);
			Pump(10, host, guest);
			guest.Do("click Gamma", "click JoinGame", "run 2");
			Assert.Contains("scene: LANGuestLobby", guest.Screen);
			Pump(() => host.Screen.Contains("label: Bob\n"), "the host did not list the guest", host, guest);
			host.Do("click StartGame");
			Pump(() => host.Screen.Contains("scene: GameScene") && guest.Screen.Contains("scene: GameScene"), "the game did not start on both", host, guest);
			Pump(() => host.Screen.Contains("label: End turn\n") && guest.Screen.Contains("label: End turn\n"), "the first turn did not start on both", host, guest);
		}

		// The game starts beside a player who only browses the LAN list, with a guest who had opened it before.
		[Fact]
		public void TheGameStartsBesideAnOpenLanList()
		{
			using (Side host = new Side())
			using (Side guest = new Side())
			using (Side browser = new Side())
			{
				StartGame(host, guest, browser);
				Assert.Contains("scene: LANMainLobby", browser.Do("run 2"));
			}
		}

		// The bodies of the solar system, by the names SolarSystemScript gives them: each name is
		// probed with a hover, which reports a missing object.
		static string Bodies(Side side)
		{
			StringBuilder names = new StringBuilder();
			for (int i = 0; i < 16; i++) names.Append("GasPlanet " + i + "\nRockyPlanet " + i + "\n");
			names.Append("PlayerPlanet 1\nPlayerPlanet 2");
			string[] all = names.ToString().Split('\n');
			int start = side.Output.Length;
			side.Do(Array.ConvertAll(all, n => "hover \"" + n + "\" off"));
			string probed = side.Output.Substring(start);
			return string.Join(", ", Array.FindAll(all, n => !probed.Contains("no active object: " + n + "\n")));
		}

		[Fact]
		public void TheHostStartsTheGameOnBothSides()
		{
			using (Side host = new Side())
			using (Side guest = new Side())
			{
				StartGame(host, guest);
				Assert.StartsWith("scene: GameScene\nlabel: Ann\n", host.Screen);
				Assert.StartsWith("scene: GameScene\nlabel: Bob\n", guest.Screen);
				string bodies = Bodies(host);
				Assert.Contains("PlayerPlanet 1, PlayerPlanet 2", bodies);
				Assert.True(bodies.Split(", ").Length > 4, "no planets besides the players': " + bodies);
				Assert.Equal(bodies, Bodies(guest));
			}
		}

		// The guest ends its turn and waits; the host ends its turn; the action phase data
		// reaches the guest, both play it and both start round 3 with the other's turn end in the chat.
		[Fact]
		public void TurnsCrossTheNetwork()
		{
			using (Side host = new Side())
			using (Side guest = new Side())
			{
				StartGame(host, guest);
				Assert.Contains("label: Turn: 2\n", host.Screen);
				Assert.Contains("label: Turn: 2\n", guest.Screen);
				// The first click only reminds that no research is chosen.
				Assert.Contains("Waiting for other players...", guest.Do("click EndTurn", "click EndTurn"));
				Pump(10, host, guest);
				Assert.Contains("Waiting for other players...", guest.Screen);
				int mark = guest.Output.Length;
				host.Do("click EndTurn", "click EndTurn");
				Pump(() => host.Screen.Contains("label: Turn: 3\n") && guest.Screen.Contains("label: Turn: 3\n"), "the next round did not start on both", host, guest);
				string after = guest.Output.Substring(mark);
				Assert.Contains("label: Received Data: 100 %", after);
				Assert.Contains("Received permission to start displaying actionphase.", after);
				Assert.Contains("label: End turn\n", host.Screen);
				Assert.Contains("label: End turn\n", guest.Screen);
				Assert.Contains("Ann ended the turn.", guest.Screen);
				Assert.Contains("Bob ended the turn.", host.Screen);
				// The host's starting cities reached the guest, which finds them in the phase's data.
				Assert.DoesNotContain("Tried to get a building with an ID that doesn't exist", guest.Output);
			}
		}

		// With three players, Bob and the host end the turn, and Cy, the one they wait for, leaves;
		// the turn goes on without him.
		[Fact]
		public void TheTurnGoesOnWhenTheLastPlayerWaitedForLeaves()
		{
			using (Side host = new Side())
			using (Side guest = new Side())
			using (Side third = new Side())
			{
				Host(host, "Gamma", "Ann", "");
				guest.Do("click LAN", "type PlayerName Bob");
				third.Do("click LAN", "type PlayerName Cy");
				Pump(() => guest.Screen.Contains("label: Gamma - Ann (1)\n") && third.Screen.Contains("label: Gamma - Ann (1)\n"), "the session was not listed", host, guest, third);
				Pump(10, host, guest, third);
				guest.Do("click Gamma", "click JoinGame", "run 2");
				Pump(() => host.Screen.Contains("label: Bob\n"), "the host did not list Bob", host, guest, third);
				third.Do("click Gamma", "click JoinGame", "run 2");
				Pump(() => host.Screen.Contains("label: Cy\n"), "the host did not list Cy", host, guest, third);
				host.Do("click StartGame");
				Pump(() => host.Screen.Contains("label: End turn\n") && guest.Screen.Contains("label: End turn\n") && third.Screen.Contains("label: End turn\n"), "the first turn did not start on all three", host, guest, third);
				guest.Do("click EndTurn", "click EndTurn");
				host.Do("click EndTurn", "click EndTurn");
				Pump(10, host, guest, third);
				Assert.Contains("Waiting for other players...", host.Screen);
				third.Quit();
				Pump(() => host.Screen.Contains("label: Turn: 3\n") && guest.Screen.Contains("label: Turn: 3\n"), "the next round did not start", host, guest);
			}
		}

		// Chat both ways (the guest's closed chat box shows the new message icon); then the guest
		// quits, and the host is told the connection to the other player was lost (a plain disconnect ends
		// the game in DisconnectedDialog), whose button leads back to the main menu.
		[Fact]
		public void ChatCrossesAndADisconnectIsReported()
		{
			using (Side host = new Side())
			using (Side guest = new Side())
			{
				StartGame(host, guest);
				host.Do("type ChatInput Hello Bob");
				Pump(() => guest.Screen.Contains("Ann: Hello Bob"), "the guest did not get the message", host, guest);
				// The message came while the guest's chat box was closed: the new message icon lights, and
				// its click opens the box; the send button tells what it does.
				Assert.Contains(", NewMessage", guest.Screen);
				Assert.Contains("label: Send chat message to all other players.", guest.Do("hover ChatSend on", "run 60"));
				Assert.DoesNotContain(", NewMessage", guest.Do("hover ChatSend off", "click NewMessage"));
				Assert.DoesNotContain("Exception", guest.Output);
				guest.Do("type ChatInput Hi Ann");
				Pump(() => host.Screen.Contains("Bob: Hi Ann"), "the host did not get the message", host, guest);
				Assert.Contains("Ann: Hello Bob", host.Screen);

				guest.Quit();
				Pump(() => host.Screen.Contains("scene: DisconnectedDialog"), "the host was not told of the disconnect", host);
				Assert.Contains("label: The connection to the other players was lost.", host.Screen);
				Assert.Contains("scene: MainMenu", host.Do("click MainMenu", "run 2"));
			}
		}

		// The win: with no starting cities, the host is out after the first action phase and sees
		// DefeatScreen, whose button leads back; it leaves the game beaten, and the guest, told so
		// before its own action phase ends, wins.
		[Fact]
		public void APlayerWithNoCitiesLeftIsOutAndTheOtherWins()
		{
			string data = Directory.CreateTempSubdirectory("interplanetary-data-").FullName;
			foreach (string file in Directory.GetFiles(Path.Combine(HostRun.RepoRoot, "data"), "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(data, Path.GetRelativePath(Path.Combine(HostRun.RepoRoot, "data"), file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			string values = Path.Combine(data, "Data", "player_start_values.txt");
			File.WriteAllText(values, Regex.Replace(File.ReadAllText(values), @"start_city_amount\t\d+", "start_city_amount\t0"));
			using (Side host = new Side(data))
			using (Side guest = new Side(data))
			{
				Host(host, "Delta", "Ann", "");
				guest.Do("click LAN", "type PlayerName Bob");
				Pump(() => guest.Screen.Contains("label: Delta - Ann (1)\n"), "the session was not listed", host, guest);
				Pump(10, host, guest);
				guest.Do("click Delta", "click JoinGame", "run 2");
				Pump(() => host.Screen.Contains("label: Bob\n"), "the host did not list the guest", host, guest);
				host.Do("click StartGame");
				Pump(() => host.Screen.Contains("scene: DefeatScreen"), "the host's defeat screen did not come", host, guest);
				Assert.Contains("label: You have suffered a defeat.", host.Screen);
				Pump(() => guest.Screen.Contains("scene: VictoryScreen"), "the guest did not win", guest);
				Assert.Contains("label: Bob\n", guest.Screen);
				Assert.Contains("scene: MainMenu", host.Do("click MainMenu", "run 2"));
			}
		}
	}
}
