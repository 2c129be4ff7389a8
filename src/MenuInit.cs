/*
 * Boots the menu scene. Awake initialises the game and then instantiates each of four prefabs only
 * when no object with its tag is found. Start initialises the current lobby message handler.
 */
using UnityEngine;
using Interplanetary;

public class MenuInit : MonoBehaviour
{
	public GameObject MenuBackgroundPrefab;
	public GameObject RouterPortCloserPrefab;
	public GameObject VictoryTextPrefab;
	public GameObject LocalisationPrefab;
	
	void Awake ()
	{
		Initialization.InitializeGame();

		// Each check depends on the prefab carrying the same tag, so a copy already present is not
		// instantiated again.
		GameObject _localisation = GameObject.FindGameObjectWithTag("Localisation");
		if(_localisation == null)
		{
			Instantiate(LocalisationPrefab);
		}

		GameObject _menuBackground = GameObject.FindGameObjectWithTag("MenuBackgroundPrefab");
		if(_menuBackground == null)
		{
			Instantiate(MenuBackgroundPrefab);
		}
		
		GameObject _portCloser = GameObject.FindGameObjectWithTag("RouterPortCloser");
		if(_portCloser == null)
		{
			Instantiate(RouterPortCloserPrefab);
		}

		GameObject _victoryTextScripts = GameObject.FindGameObjectWithTag("VictoryText");
		if(_victoryTextScripts == null)
		{
			Instantiate(VictoryTextPrefab);
		}
	}

	void Start()
	{
		// This runs in Start, after every Awake, including the instantiation of the localisation
		// and other prefabs above.
		LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.Initialize();
	}
}
