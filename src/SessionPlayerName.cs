/*
 * Keeps the player name label in step with the saved preference. Start loads the saved name, and
 * GetPlayerName trims the text, saves it back through the settings handler and returns it.
 */
using UnityEngine;

public class SessionPlayerName : MonoBehaviour
{
	public UILabel PlayerNameLabel;
	
	private GameSettingsDataHandler m_gamesettingsHandler;
	private string m_playerName = string.Empty;
	private Color m_startingColor;
	
	void Awake()
	{
		m_gamesettingsHandler = GameObject.FindGameObjectWithTag("MenuBackgroundPrefab").GetComponent<GameSettingsDataInit>().GetGameSettings();
		m_startingColor = PlayerNameLabel.color;
	}
	
	void Start()
	{
		PlayerNameLabel.text = PlayerPrefs.GetString(GameSettingsDataHandler.PlayerStrings.player_name.ToString());
		m_playerName = PlayerNameLabel.text;
	}
	
	public string GetPlayerName()
	{
		OnSubmit();
		m_playerName = PlayerNameLabel.text;
		
		return m_playerName;
	}
	
	private void OnSubmit()
	{
		// Everything from the first '|' onward is removed, so "Ann|" becomes "Ann".
		if(PlayerNameLabel.text.IndexOf('|') >= 0)
		{
			PlayerNameLabel.text = PlayerNameLabel.text.Remove(PlayerNameLabel.text.IndexOf('|'));
		}
		
		PlayerPrefs.SetString(GameSettingsDataHandler.PlayerStrings.player_name.ToString(), PlayerNameLabel.text);
		// The settings handler writes the values only after the PlayerPrefs entry holds the new
		// name.
		m_gamesettingsHandler.WriteValues();
		
		m_playerName = PlayerNameLabel.text;
		
		PlayerNameLabel.color = m_startingColor;
	}
}
