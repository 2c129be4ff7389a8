/*
 * Makes Escape act as "back" in whichever menu scene is loaded. It compares the loaded scene's
 * name with a fixed set of names, then either calls Return on the matching back-button component
 * or loads the main menu.
 */
using UnityEngine;

public class LobbySceneController : MonoBehaviour {
	
	string MainMenu = "MainMenu";
	string LANMainLobby = "LANMainLobby";
	string LANGuestLobby = "LANGuestLobby";
	string LANHostLobby = "LANHostLobby";
	string OnlineMainLobby = "OnlineMainLobby";
	string OnlineGuestLobby = "OnlineGuestLobby";
	string OnlineHostLobby = "OnlineHostLobby";
	string VictoryScreen = "VictoryScreen";
	string DefeatScreen = "DefeatScreen";
	string DisconnectDialog = "DisconnectedDialog";
	string CreditsScreen = "CreditsScreen";
	
	void Update() {
		
		controls();
	}
	
	void controls() {
	
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			// The back button is found by tag on each press, and the current scene decides which
			// component on it is used.
			GameObject escapeButton = GameObject.FindGameObjectWithTag("MenuBackButton");
		
			// Changes the back button behaviour depending on the scene.
			if(Application.loadedLevelName.Equals(MainMenu)) {
				Debug.Log("Already in main menu, maybe shutdown?");
			}
			else if(Application.loadedLevelName.Equals(LANMainLobby)) {
				escapeButton.GetComponent<MainMenuButton>().Return();
			}
			else if(Application.loadedLevelName.Equals(LANGuestLobby)) {
				// The guest button's Return does nothing while that button is disabled, so Escape
				// cannot leave after the game start wait has begun.
				escapeButton.GetComponent<LeaveGuestSessionButton>().Return();			
			}
			else if(Application.loadedLevelName.Equals(LANHostLobby)) {
				escapeButton.GetComponent<LeaveHostSessionButton>().Return();
			}
			else if(Application.loadedLevelName.Equals(OnlineMainLobby)) {
				escapeButton.GetComponent<MainMenuButton>().Return();
			}
			else if(Application.loadedLevelName.Equals(OnlineGuestLobby)) {
				
				GameObject chat = GameObject.FindGameObjectWithTag("LobbyChat");
				// In the online lobbies, Escape first cancels chat typing if the chat input is
				// selected. Only a press made while the chat is unfocused leaves the session.
				if (!chat.GetComponent<LobbyChat>().ChatInput.selected) {
					escapeButton.GetComponent<LeaveGuestSessionButton>().Return();
				}
				else {
					chat.GetComponent<LobbyChat>().CancelChatWriting();
				}
			}
			else if(Application.loadedLevelName.Equals(OnlineHostLobby)) {
				
				GameObject chat = GameObject.FindGameObjectWithTag("LobbyChat");
				if (!chat.GetComponent<LobbyChat>().ChatInput.selected) {
					escapeButton.GetComponent<LeaveOnlineHostSessionButton>().Return();
				}
				else {
					chat.GetComponent<LobbyChat>().CancelChatWriting();
				}
			
			}
			else if(Application.loadedLevelName.Equals(VictoryScreen)) {
				// The result screens, the disconnect dialog and the credits all go straight back
				// to the main menu.
				Application.LoadLevel(MainMenu);
			}
			else if(Application.loadedLevelName.Equals(DefeatScreen)) {
				Application.LoadLevel(MainMenu);	
			}
			else if(Application.loadedLevelName.Equals(DisconnectDialog)) {
				Application.LoadLevel(MainMenu);
			}
			else if(Application.loadedLevelName.Equals(CreditsScreen)) {
				Application.LoadLevel(MainMenu);
			}
			
		}
	}
}
