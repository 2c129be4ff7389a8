using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Game.Tests
{
	// The online jobs: each test starts the master server stand-in on a free UDP port and points the
	// hosts it starts at it (INTERPLANETARY_LOBBY_SERVER), then drives them from the main menu.
	public class OnlineTests : IDisposable
	{
		/// <summary>
		/// The free loopback UDP port found in the constructor. It is passed to the server and to
		/// every host.
		/// </summary>
		private readonly int m_port;
		private readonly Process m_server;
		private readonly StringBuilder m_serverLog = new StringBuilder();
		private readonly List<Game> m_games = new List<Game>();

		public OnlineTests()
		{
			// Binding to port 0 makes the system pick a free port. The probe is closed before the
			// server binds that port.
			using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
				m_port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
			ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "MasterServer.dll"));
			info.ArgumentList.Add("--port");
			info.ArgumentList.Add(m_port.ToString());
			m_server = Process.Start(info);
			// The output events fire on other threads, so every read and write of m_serverLog
			// takes its lock.
			m_server.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_serverLog) m_serverLog.AppendLine(e.Data); };
			m_server.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (m_serverLog) m_serverLog.AppendLine(e.Data); };
			m_server.BeginOutputReadLine();
			m_server.BeginErrorReadLine();
			// Polls for at most 100 × 100 ms = 10 s and then carries on whether or not the server
			// said it was listening.
			for (int i = 0; i < 100 && !m_serverLog.ToString().Contains("listening"); i++) Thread.Sleep(100);
		}

		public void Dispose()
		{
			foreach (Game game in m_games) game.Quit();
			// Kill(true) also stops the server's child processes, and WaitForExit holds Dispose
			// until they are gone.
			m_server.Kill(true);
			m_server.WaitForExit();
		}

		// One host process, at the online browser once Online has been clicked in the main menu.
		private Game Open()
		{
			Game game = new Game(this);
			m_games.Add(game);
			game.Do("click Online", "screen");
			return game;
		}

		[Fact]
		public void TheBrowserGoesOnlineAndListsSessionsAndPlayers()
		{
			Game alice = Open();
			// The status reads connecting until the server answers, which may come before the first look.
			string status = alice.Until("scene: OnlineMainLobby");
			Assert.Matches(@"label: Network status: (connecting\.\.|Online)", status);
			status = alice.Until("label: Network status: Online");
			Assert.Matches(@"Online\\nInternal port: \d+\\nExternal port: \d+\\nUPnP status: \S", status);
			alice.Until("label: Players currently in lobby: 1");

			Game bob = Open();
			bob.Until("label: Players currently in lobby: 2");
			bob.Do("type PlayerName bob", "type SessionName bobs game", "click HostGame");
			bob.Until("scene: OnlineHostLobby");

			alice.Do("click Refresh");
			// A browser row reads "session - host player (player count)".
			string list = alice.Until("label: bobs game - bob (1)");
			Assert.Contains("label: Players currently in lobby: 2", list);
		}

		[Fact]
		public void APlayerHostsAnotherJoinsWithThePasswordTheyChatAndTheGuestLeaves()
		{
			Game alice = Open();
			alice.Until("label: Network status: Online");
			alice.Do("type PlayerName alice", "type SessionName alices game", "type SessionPassword secret", "click HostGame");
			alice.Until("label: Hosting a new session");

			Game bob = Open();
			bob.Until("label: Network status: Online");
			bob.Do("type PlayerName bob");
			// The row marks a password-protected session with "[password]".
			bob.Until("label: alices game - alice (1) [password]");
			bob.Do("click \"alices game\"", "click JoinGame");
			bob.Until("label: This session needs a password");
			bob.Do("type PasswordField guess", "click PasswordOK");
			// A wrong password sends the guest back to the main lobby with this label.
			Assert.Contains("scene: OnlineMainLobby", bob.Until("label: Wrong password!"));
			bob.Do("type PasswordField secret", "click PasswordOK");
			Assert.Contains("scene: OnlineGuestLobby", bob.Until("label: Joined a new session"));
			bob.Until("label: alice");

			alice.Until("bob has joined the session");
			alice.Do("type ChatInput hello from host");
			bob.Until("alice: hello from host");
			bob.Do("type ChatInput hi from guest");
			alice.Until("bob: hi from guest");

			bob.Do("click Leave");
			bob.Until("scene: OnlineMainLobby");
			alice.Until("bob has left the session");
		}

		[Fact]
		public void TheHostStartsAndBothPlayTurnsInTheGameScene()
		{
			Game alice = Open();
			alice.Until("label: Network status: Online");
			alice.Do("type PlayerName alice", "type SessionName alices game", "click HostGame");
			alice.Until("label: Hosting a new session");
			Game bob = Open();
			bob.Until("label: alices game - alice (1)");
			bob.Do("type PlayerName bob", "click \"alices game\"", "click JoinGame");
			// Each host runs frames only when told to, so the other player is passed in to keep
			// its frames advancing while this one waits.
			alice.Until("bob has joined the session", bob);

			alice.Do("click StartGame");
			alice.Until("scene: GameScene", bob);
			bob.Until("scene: GameScene", alice);
			// A network game lets the first round pass while the players load.
			Assert.Contains("\nlabel: alice\n", alice.Until("label: Turn: 2", bob));
			Assert.Contains("\nlabel: bob\n", bob.Until("label: Turn: 2", alice));
			alice.Do("click EndTurn", "click EndTurn");
			alice.Until("Waiting for other players", bob);
			bob.Do("click EndTurn", "click EndTurn");
			alice.Until("label: Turn: 3", bob);
			bob.Until("label: Turn: 3", alice);
		}

		// A host process fed commands one line at a time; Until runs frames and looks at the screen.
		private class Game
		{
			private readonly OnlineTests m_test;
			private readonly Process m_process;
			private readonly StringBuilder m_output = new StringBuilder();
			/// <summary>
			/// The offset in m_output where the previous successful Until stopped, so a later call
			/// never matches text it has already returned.
			/// </summary>
			private int m_seen;

			public Game(OnlineTests test)
			{
				m_test = test;
				// As HostRun.Start, with the server setting for this process only.
				ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
				info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
				info.ArgumentList.Add("--data");
				info.ArgumentList.Add(Path.Combine(HostRun.RepoRoot, "data"));
				info.Environment["HOME"] = HostRun.NewHome();
				info.Environment["INTERPLANETARY_LOBBY_SERVER"] = "127.0.0.1:" + test.m_port;
				m_process = Process.Start(info);
				m_process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_output) m_output.AppendLine(e.Data); };
				m_process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (m_output) m_output.AppendLine(e.Data); };
				m_process.BeginOutputReadLine();
				m_process.BeginErrorReadLine();
			}

			public void Do(params string[] commands)
			{
				// Flush sends the commands to the host immediately, because the caller waits on
				// the host's answer right after.
				foreach (string command in commands) m_process.StandardInput.WriteLine(command);
				m_process.StandardInput.Flush();
			}

			// Runs frames here and on the others until a screen shows text (30 s at most); returns the
			// output since the last match, up to the end of that screen.
			public string Until(string text, params Game[] others)
			{
				// Each pass runs 10 frames, prints a screen and lets the other hosts run 10
				// frames, then sleeps 100 ms before checking the output, for up to 30 s.
				DateTime end = DateTime.Now.AddSeconds(30);
				while (DateTime.Now < end)
				{
					Do("run 10", "screen");
					foreach (Game other in others) other.Do("run 10");
					Thread.Sleep(100);
					lock (m_output)
					{
						string output = m_output.ToString();
						int at = output.IndexOf(text, m_seen, StringComparison.Ordinal);
						if (at < 0) continue;
						// A match counts only once the next "clickable:" after it has been
						// written. Until then the loop runs more frames and looks again. The
						// returned text runs from m_seen up to that point, and m_seen then moves
						// there.
						int screenEnd = output.IndexOf("clickable:", at, StringComparison.Ordinal);
						if (screenEnd < 0) continue;
						string seen = output.Substring(m_seen, screenEnd - m_seen);
						m_seen = screenEnd;
						return seen;
					}
				}
				// On timeout, both logs are locked so the message holds this host's unread output
				// and the server's log as they stand.
				lock (m_output) lock (m_test.m_serverLog)
					throw new TimeoutException("no \"" + text + "\" on the screen:\n" + m_output.ToString().Substring(m_seen) + "\nmaster server:\n" + m_test.m_serverLog);
			}

			public void Quit()
			{
				// An IOException here means the pipe to the host can no longer be written, and it
				// is ignored so Dispose can go on with the other hosts.
				try
				{
					Do("quit");
					m_process.StandardInput.Close();
				}
				catch (IOException) { }
				// A host still running after 30 s is killed along with its children.
				if (!m_process.WaitForExit(30000)) m_process.Kill(true);
			}
		}
	}
}
