/*
 * Goes back to the main menu by shutting down the lobby and clearing both lobby references in the
 * tagged transition storage, so the next lobby scene builds fresh ones.
 */
using UnityEngine;

public class MainMenuButton : MonoBehaviour
{
	public MainLobbyGUI MainLobbyGUI;
	
	public void Return()
	{
		OnClick();
	}

	void OnClick()
	{
		if (MainLobbyGUI != null)
		{
			MainLobbyGUI.Close();
		}
		GameObject _transitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		if (_transitionStorage != null)
		{
			SceneTransitionStorage _storageScript = _transitionStorage.GetComponent<SceneTransitionStorage>();
			_storageScript.MainLobby = null;
			_storageScript.SessionLobby = null;
		}
		Application.LoadLevel("MainMenu");
	}
}
