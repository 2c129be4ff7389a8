/*
 * Keeps the session name input in step with the saved player preference. Start fills the label
 * from the saved value, and GetSessionName trims the text, saves it back and returns it.
 */
using UnityEngine;

public class SessionName : MonoBehaviour
{
	public UILabel SessionNameInput;
	
	private GameSettingsDataHandler m_gamesettingsHandler;
	private string m_sessionName = string.Empty;
	private Color m_startingColor;
	
	void Awake()
	{
		m_gamesettingsHandler = GameObject.FindGameObjectWithTag("MenuBackgroundPrefab").GetComponent<GameSettingsDataInit>().GetGameSettings();
		m_startingColor = SessionNameInput.color;
	}
	
	void Start()
	{
		SessionNameInput.text = PlayerPrefs.GetString(GameSettingsDataHandler.PlayerStrings.session_name.ToString());
		m_sessionName = SessionNameInput.text;
	}
	
	public string GetSessionName()
	{
		OnSubmit();
		
		return m_sessionName;
	}
	
	private void OnSubmit()
	{
		// Everything from the first '|' onward is dropped, so "Game|x" becomes "Game".
		if(SessionNameInput.text.IndexOf('|') >= 0)
		{
			SessionNameInput.text = SessionNameInput.text.Remove(SessionNameInput.text.IndexOf('|'));
		}
		
		PlayerPrefs.SetString(GameSettingsDataHandler.PlayerStrings.session_name.ToString(), SessionNameInput.text);
		// PlayerPrefs is updated first so the settings handler writes the new name.
		m_gamesettingsHandler.WriteValues();
		
		m_sessionName = SessionNameInput.text;
		
		// The label goes back to the colour it had when the scene woke.
		SessionNameInput.color = m_startingColor;
	}
}
