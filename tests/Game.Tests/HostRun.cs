using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace Game.Tests
{
	// Starts the host (the game's start, as Unity would) in its own process, types the given commands
	// into it and returns what it printed. Each run gets a fresh home folder for the settings and logs.
	internal static class HostRun
	{
		public static readonly string RepoRoot = FindRepoRoot();

		public static string NewHome()
		{
			return Directory.CreateTempSubdirectory("interplanetary-home-").FullName;
		}

		public static string Run(string commands, string home = null, int timeoutSeconds = 180, string scene = null, string data = null)
		{
			Process process = Start(home ?? NewHome(), data, scene);
			process.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
			process.StandardInput.Close();
			return Finish(process, timeoutSeconds);
		}

		// Starts at the main menu, or at the scene given (the host's --scene).
		public static Process Start(string home, string data = null, string scene = null)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
			info.ArgumentList.Add("--data");
			info.ArgumentList.Add(data ?? Path.Combine(RepoRoot, "data"));
			if (scene != null) { info.ArgumentList.Add("--scene"); info.ArgumentList.Add(scene); }
			info.Environment["HOME"] = home;
			return Process.Start(info);
		}

		public static string Finish(Process process, int timeoutSeconds)
		{
			StringBuilder output = new StringBuilder();
			process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
			process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			if (!process.WaitForExit(timeoutSeconds * 1000))
			{
				process.Kill(true);
				throw new TimeoutException("the host did not end:\n" + output);
			}
			process.WaitForExit();
			lock (output) return output.ToString();
		}

		private static string FindRepoRoot()
		{
			foreach (AssemblyMetadataAttribute attribute in typeof(HostRun).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
			{
				if (attribute.Key == "RepoRoot")
					return Path.GetFullPath(attribute.Value);
			}
			throw new DirectoryNotFoundException("the test build names no repository folder");
		}
	}
}
