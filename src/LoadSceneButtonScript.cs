/*
 * Loads the scene named by the chosen enum value's text, so each member must match a scene name
 * exactly.
 */
using UnityEngine;

public class LoadSceneButtonScript: MonoBehaviour
{
	
	public enum SceneToLoad
	{
		HotseatLobby,
		LANMainLobby,
		OnlineMainLobby
	};
	
	public SceneToLoad LoadScene;
	
	void OnClick()
	{
		Application.LoadLevel(LoadScene.ToString());
	}
}
