// Scene "LANHostLobby": the host's lobby (LANHostLobbyGUI), its player list, the Start button wired
// to LANHostLobbyGUI.StartGame and the Leave button (Escape).
using UnityEngine;
using GameHost.Prefabs;

namespace GameHost.Scenes
{
	public static class LANHostLobby
	{
		public static void Build()
		{
			GameObject panel = Kit.UiRoot();
			Kit.Label(panel, "Title", "Hosting a LAN session").transform.localPosition = new Vector3(0f, 280f, 0f);
			Lobby.MessageLabel(panel);
			GameObject guiObject = Kit.Obj("LobbyGUI", panel);
			LANHostLobbyGUI gui = guiObject.AddComponent<LANHostLobbyGUI>();
			Lobby.PlayerList(panel);

			UIButtonMessage start = Kit.Button(panel, "StartGame", "Start game", new Vector3(-110f, -220f, 0f)).AddComponent<UIButtonMessage>();
			start.target = guiObject;
			start.functionName = "StartGame";
			GameObject leave = Lobby.ColouredButton(panel, "Leave", "Leave", new Vector3(110f, -220f, 0f));
			leave.tag = "MenuBackButton";
			leave.AddComponent<LeaveHostSessionButton>().LANHostLobby = gui;
		}
	}
}
