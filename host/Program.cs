// The start: does Unity's part. Finds the data folder, loads MainMenu (or the --scene given), runs
// frames and reads typed commands (see Commands.cs) from standard input; the end of input quits.
using System;
using System.IO;
using UnityEngine;

namespace GameHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			return Run(args, Console.In);
		}

		// Runs the game on the given commands. Engine state is process-wide: one run per process.
		public static int Run(string[] args, TextReader input)
		{
			string data = null, scene = "MainMenu";
			for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--data") data = args[i + 1]; else if (args[i] == "--scene") scene = args[i + 1];
			data = data ?? Environment.GetEnvironmentVariable("INTERPLANETARY_DATA") ?? FindData(Directory.GetCurrentDirectory()) ?? FindData(AppContext.BaseDirectory);
			if (data == null)
			{
				data = Path.Combine(Path.GetTempPath(), "interplanetary-no-data");
				Console.WriteLine("No data folder found (use --data DIR); going on with an empty one at " + data);
			}
			PlayerLoop.dataPath = Path.GetFullPath(data);
			PlayerLoop.settingsFolder = Path.GetDirectoryName(Interplanetary.FilePaths.GetPathToSettingsFile("PlayerPrefs.txt"));

			SceneTable.RegisterAll();
			if (!PlayerLoop.HasScene(scene)) { Console.WriteLine("No scene " + scene); return 1; }
			PlayerLoop.LoadLevelNow(scene);
			Commands commands = new Commands(Console.Out);
			commands.Frames(Commands.FramesPerCommand);
			string line;
			while (!PlayerLoop.quitRequested && (line = input.ReadLine()) != null)
			{
				try
				{
					if (!commands.Execute(line)) break;
				}
				catch (Exception e) { Console.WriteLine(e); }
			}
			PlayerLoop.Shutdown();
			return 0;
		}

		// A folder "data" holding "Data", in start or one of its parents.
		static string FindData(string start)
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string candidate = Path.Combine(d.FullName, "data");
				if (Directory.Exists(Path.Combine(candidate, "Data"))) return candidate;
			}
			return null;
		}
	}
}
