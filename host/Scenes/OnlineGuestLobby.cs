// Scene "OnlineGuestLobby": the lobby of an online session this player joined. OnlineGuestLobbyGUI,
// the player list, the lobby chat (tag LobbyChat), the Leave button (tag MenuBackButton, back to the
// browser), the message label and the Escape handler.
using GameHost.Prefabs;
using UnityEngine;

namespace GameHost.Scenes
{
	public static class OnlineGuestLobby
	{
		public static void Build()
		{
			Kit.Obj("LobbySceneController").AddComponent<LobbySceneController>();
			GameObject panel = Kit.UiRoot();

			OnlineGuestLobbyGUI gui = Kit.Obj("OnlineGuestLobbyGUI", panel).AddComponent<OnlineGuestLobbyGUI>();
			OnlineLobbyParts.PlayerList(panel);
			OnlineLobbyParts.Chat(panel).GuestLobbyGUI = gui;

			GameObject leave = OnlineLobbyParts.Button(panel, "Leave", "Leave", new Vector3(-800f, -450f, 0f));
			leave.tag = "MenuBackButton";
			LeaveGuestSessionButton button = leave.AddComponent<LeaveGuestSessionButton>();
			button.GuestLobbyGUI = gui;
			button.SceneToLoadOnClick = "OnlineMainLobby";

			OnlineLobbyParts.MessageLabel(panel);
		}
	}
}
