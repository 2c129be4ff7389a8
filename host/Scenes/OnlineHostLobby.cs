// Scene "OnlineHostLobby": the lobby of a session this player hosts online. OnlineHostLobbyGUI, the
// player list, the lobby chat (tag LobbyChat), the Start button (wired to
// OnlineHostLobbyGUI.SendStartSignal), the Leave button (tag MenuBackButton), the message label and
// the Escape handler.
using GameHost.Prefabs;
using UnityEngine;

namespace GameHost.Scenes
{
	public static class OnlineHostLobby
	{
		public static void Build()
		{
			Kit.Obj("LobbySceneController").AddComponent<LobbySceneController>();
			GameObject panel = Kit.UiRoot();

			GameObject guiObject = Kit.Obj("OnlineHostLobbyGUI", panel);
			OnlineHostLobbyGUI gui = guiObject.AddComponent<OnlineHostLobbyGUI>();
			OnlineLobbyParts.PlayerList(panel);
			OnlineLobbyParts.Chat(panel).HostLobbyGUI = gui;

			UIButtonMessage start = OnlineLobbyParts.Button(panel, "StartGame", "Start game", new Vector3(300f, -450f, 0f)).AddComponent<UIButtonMessage>();
			start.target = guiObject;
			start.functionName = "SendStartSignal";

			GameObject leave = OnlineLobbyParts.Button(panel, "Leave", "Leave", new Vector3(-800f, -450f, 0f));
			leave.tag = "MenuBackButton";
			leave.AddComponent<LeaveOnlineHostSessionButton>().OnlineHostLobby = gui;

			OnlineLobbyParts.MessageLabel(panel);
		}
	}
}
