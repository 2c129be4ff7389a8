// Scene "LANGuestLobby": a guest's lobby (LANGuestLobbyGUI), its player list and the Leave button
// (Escape), which goes back to the browser.
using UnityEngine;
using GameHost.Prefabs;

namespace GameHost.Scenes
{
	public static class LANGuestLobby
	{
		public static void Build()
		{
			GameObject panel = Kit.UiRoot();
			Kit.Label(panel, "Title", "Joined a LAN session").transform.localPosition = new Vector3(0f, 280f, 0f);
			Lobby.MessageLabel(panel);
			LANGuestLobbyGUI gui = Kit.Obj("LobbyGUI", panel).AddComponent<LANGuestLobbyGUI>();
			Lobby.PlayerList(panel);

			GameObject leave = Lobby.ColouredButton(panel, "Leave", "Leave", new Vector3(0f, -220f, 0f));
			leave.tag = "MenuBackButton";
			LeaveGuestSessionButton button = leave.AddComponent<LeaveGuestSessionButton>();
			button.GuestLobbyGUI = gui;
			button.SceneToLoadOnClick = "LANMainLobby";
		}
	}
}
