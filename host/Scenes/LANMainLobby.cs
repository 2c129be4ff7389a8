// Scene "LANMainLobby": the LAN session browser (MainLANLobbyGUI), with the version label its lobby
// takes the game version from.
using UnityEngine;
using GameHost.Prefabs;

namespace GameHost.Scenes
{
	public static class LANMainLobby
	{
		public static void Build()
		{
			GameObject panel = Kit.UiRoot();
			Kit.Label(panel, "Title", "LAN games").transform.localPosition = new Vector3(0f, 280f, 0f);
			UILabel version = Kit.Label(panel, "VersionLabel", "");
			version.gameObject.tag = "VersionNumber";
			version.gameObject.AddComponent<VersionLabel>();
			Lobby.MessageLabel(panel);
			Lobby.Browser<MainLANLobbyGUI>(panel, "LANHostLobby", "LANGuestLobby");
		}
	}
}
