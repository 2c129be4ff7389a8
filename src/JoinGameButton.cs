/*
 * Joins the session picked in the session list. A click does nothing without a selection. When the
 * session needs a password, a spawned prompt asks for it; otherwise the join happens at once. A
 * successful join stores the lobby on the tagged transition storage and loads the configured
 * scene.
 */
using UnityEngine;
using Interplanetary;

public class JoinGameButton : MonoBehaviour
{
	public MainLobbyGUI MainLobbyGUI;
	public SessionSelection Selection;
	public string SceneToLoadOnClick;
	private SceneTransitionStorage m_transition;

    [Header("Password screen prefab")]  
	public GameObject PasswordAskerPrefab;
    public GameObject PasswordParent;

    private void OnClick()
    {
        // A tagged LobbyTransitionStorage object must be in the scene, and JoinSelectedSession
        // later writes to this reference.
        m_transition = GameObject.FindWithTag("LobbyTransitionStorage").GetComponent<SceneTransitionStorage>();

		Identifier currentSessionId = Selection.SelectedSessionId;
		if (currentSessionId != NetworkingConstants.UNINITIALIZED_SESSION_ID)
		{
            SessionSelector selectedSession = Selection.GetSelectedSessionSelector(currentSessionId);
            if (selectedSession.IsPasswordProtected())
            {
                createPasswordAskerPrefab(selectedSession);
            }
            else
            {
                JoinSelectedSession();
            }
		}
    }

    /// <summary>
    /// Reads the selection again, so it joins whatever session is selected when it is called.
    /// </summary>
    public void JoinSelectedSession()
    {
        Identifier currentSessionId = Selection.SelectedSessionId;
        Debug.Log("Initialising session lobby.");

        m_transition.SessionLobby = MainLobbyGUI.JoinGame(currentSessionId, System.Environment.UserName);

        // A session that is no longer listed gives no lobby, and the player stays in the list.
        if (m_transition.SessionLobby == null)
        {
            return;
        }

        NGUITools.Broadcast("End");
        Application.LoadLevel(SceneToLoadOnClick);
    }

    private void createPasswordAskerPrefab(SessionSelector _selectedSession)
    {
        GameObject passwordPrefab = NGUITools.AddChild(PasswordParent, PasswordAskerPrefab);
        // The prompt is given the session and this button, whose public JoinSelectedSession
        // completes the join.
        passwordPrefab.GetComponent<PasswordAsker>().InitPasswordAsker(_selectedSession, this);

        passwordPrefab.transform.localPosition = new Vector3(-40,0,-10);
    }

}
