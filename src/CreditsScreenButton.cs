/*
 * Loads the credits scene from the main menu, and the main menu from any other scene.
 */
using UnityEngine;

public class CreditsScreenButton : MonoBehaviour 
{
	void OnClick() {
		if(Application.loadedLevelName=="MainMenu")
		{
			Application.LoadLevel("CreditsScreen");
		}
		else
		{
			Application.LoadLevel("MainMenu");
		}
	}
}
