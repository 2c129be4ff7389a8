using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Interplanetary;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The router stand-in (stubs/UPnPRouter) runs as its own program on this machine; Mono.Nat's
	// discovery reaches it with SSDP multicast on the machine's network interface.
	[Collection("Engine")]
	public class UPnPTests
	{
		/// <summary>
		/// Returns the collider because the NetworkStatus button fields take a BoxCollider. The
		/// UIButton is added to the same object.
		/// </summary>
		private static BoxCollider Button(string name)
		{
			GameObject button = new GameObject(name);
			button.AddComponent<UIButton>();
			return button.AddComponent<BoxCollider>();
		}

		/// <summary>
		/// Checks the log under its lock, up to 100 times with 100 ms sleeps. After about 10 s it
		/// returns the log without the text, so the assertion that follows fails with the log in
		/// its message.
		/// </summary>
		private static string Wait(StringBuilder log, string text)
		{
			for (int i = 0; ; i++)
			{
				lock (log) if (i == 100 || log.ToString().Contains(text)) return log.ToString();
				Thread.Sleep(100);
			}
		}

		[Fact]
		public void TheLobbyForwardsTheGamePortOnTheRouterAndQuittingDeletesTheMapping()
		{
			StringBuilder routerLog = new StringBuilder();
			ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "UPnPRouter.dll"));
			using Process router = Process.Start(info);
			router.OutputDataReceived += (s, e) => { if (e.Data != null) lock (routerLog) routerLog.AppendLine(e.Data); };
			router.BeginOutputReadLine();
			// The UPnP preference and the settings folder are process-wide, so both are saved here
			// and restored in finally for the other engine tests.
			string upnpKey = GameSettingsDataHandler.SettingValues.network_upnp.ToString();
			float upnpSetting = PlayerPrefs.GetFloat(upnpKey);
			string settingsFolder = PlayerLoop.settingsFolder;
			PlayerLoop.settingsFolder = Directory.CreateTempSubdirectory("interplanetary-upnp-").FullName;
			try
			{
				Assert.Contains("UPnP router listening", Wait(routerLog, "UPnP router listening"));
				NetworkStatus status = null;
				// The scene builder runs on LoadLevelNow and stores the NetworkStatus it creates
				// in status for the asserts.
				PlayerLoop.RegisterScene("UPnPTest", () =>
				{
					GameObject statusObject = new GameObject("NetworkStatus");
					statusObject.tag = "NetworkStatusLobby";
					status = statusObject.AddComponent<NetworkStatus>();
					status.NetworkLabel = new GameObject("NetworkLabel").AddComponent<UILabel>();
					status.StartGameButton = Button("StartGameButton");
					status.JoinGameButton = Button("JoinGameButton");
					status.RefreshLobbyButton = Button("RefreshLobbyButton");
					new GameObject("RouterPortCloser").AddComponent<UPnPPortCloser>();
				});
				// UPnP is switched on before InitializePortForwarding so that forwarding is
				// enabled.
				PlayerPrefs.SetFloat(upnpKey, 1f);
				UPnPForwarder.InitializePortForwarding();
				PlayerLoop.LoadLevelNow("UPnPTest");
				PlayerLoop.RunFrames(1);
				// One frame is enough for the label to show the detecting status.
				Assert.Contains("UPnP status: detecting..", status.NetworkLabel.text);

				// The online lobby starts the search; the master server's answer then gives the ports.
				UPnPForwarder.FindDevices();
				// Waits up to about 10 s for discovery to report a device, then sets the ports
				// that the master server's answer would give before asking for the mapping.
				for (int i = 0; i < 100 && !UPnPForwarder.GetUPnPStatus(); i++) Thread.Sleep(100);
				status.UpdateExternalEndPoint(40100);
				status.UpdateInternalEndPoint(40200);
				status.InitUPnPForward();
				Assert.Contains("UPnP status: Succesfully forwarded public port 40100 to private port 40200.", status.NetworkLabel.text);
				// The router logs the mapping from public 40100 to this machine's address on
				// 40200, with its lease.
				Assert.Matches(@"AddPortMapping UDP 40100 -> [0-9.]+:40200 lease 600s", Wait(routerLog, "AddPortMapping"));

				// Shutting down the player loop is what makes the UPnPPortCloser delete the
				// mapping.
				PlayerLoop.Shutdown();
				Assert.Contains("DeletePortMapping UDP 40100 ", Wait(routerLog, "DeletePortMapping"));
			}
			finally
			{
				router.Kill();
				PlayerPrefs.SetFloat(upnpKey, upnpSetting);
				Directory.Delete(PlayerLoop.settingsFolder, true);
				PlayerLoop.settingsFolder = settingsFolder;
			}
		}
	}
}
