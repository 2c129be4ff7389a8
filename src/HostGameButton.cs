/*
 * On click, hosts a new session named after the OS user and stores the returned lobby in the
 * tagged transition storage. It then broadcasts End to UI objects and loads the configured scene.
 */
using UnityEngine;
using Interplanetary;

public class HostGameButton : MonoBehaviour
{
	public MainLobbyGUI MainLobbyGUI;
	public string SceneToLoadOnClick;
    private SceneTransitionStorage m_transition;

    void OnClick()
    {
        m_transition = GameObject.FindWithTag("LobbyTransitionStorage").GetComponent<SceneTransitionStorage>();
        
        m_transition.SessionLobby = MainLobbyGUI.HostGame(System.Environment.UserName, 
                                                          System.Environment.UserName + "'S SESSION", 
                                                          string.Empty);

        NGUITools.Broadcast("End");
        Application.LoadLevel(SceneToLoadOnClick);
    }
}
