using UnityEngine;

public class GameSettingsDataInit : MonoBehaviour {	
	private GameSettingsDataHandler m_gamesettingsHandler;

	/// <summary>
	/// Applied once in Start; Application.targetFrameRate caps the frame rate at 60.
	/// </summary>
	int TargetFramerate = 60;
	void Awake ()
  	{
  		// Created in Awake so GetGameSettings returns a handler to any script calling it from its
  		// own Start.
  		m_gamesettingsHandler = new GameSettingsDataHandler();
  	}

	void Start () 
	{
		Application.targetFrameRate = TargetFramerate;	

		// Settings are read before the first_start check so WriteValues below stores the loaded
		// values plus the new flags.
		m_gamesettingsHandler.ReadSettingValues();

		//IF this is our first time running the game we set the scren for the user.. Which is annoying in some cases...
		// we run the highest screen on first start..
		if(PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.first_start.ToString()) == 1.0f)
		{
			//the resolutions that the monitor supports is
			Resolution[] tmpres = Screen.resolutions;
			//now we fetch the highest resolution supported..
			int w = tmpres[(tmpres.Length - 1)].width;
			//now we fetch the highest resolution supported..
			int h = tmpres[(tmpres.Length - 1)].height;
			//now set the screen resolution
			Screen.SetResolution(w, h, true);
			// Clearing first_start makes every later launch take the saved-values branch instead
			// of forcing the largest resolution.
			PlayerPrefs.SetFloat(GameSettingsDataHandler.SettingValues.first_start.ToString(), 0.0f);
			PlayerPrefs.SetFloat(GameSettingsDataHandler.SettingValues.fullscreen.ToString(), 1.0f);
			PlayerPrefs.SetFloat(GameSettingsDataHandler.SettingValues.screen_width.ToString(), w);
			PlayerPrefs.SetFloat(GameSettingsDataHandler.SettingValues.screen_height.ToString(), h);
			PlayerPrefs.Save ();
			// Stores the handler's values so the saved-values path finds them on the next launch.
			m_gamesettingsHandler.WriteValues();
		}
		else 
			//otherwise we read from our saved values (if they exist (they should))
		{	
			// Sizes are stored as floats in PlayerPrefs and truncated here; a missing key reads as
			// 0.
			int w = (int)PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.screen_width.ToString());
			int h = (int)PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.screen_height.ToString());
			bool b;
			//the quality is loaded depending on what the save chose, 
			//quality == equals what the usersetting is
			int quality = (int)PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.quality_setting.ToString());
			//if it is over the limit of the last quality then we set it to the highest quality
			if (quality > QualitySettings.names.Length - 1)
				quality = QualitySettings.names.Length-1;
			//and at last we set the quality
			QualitySettings.SetQualityLevel(quality);

			//the same with fullscreen, if our saved value says 1.0f then it is fullscreen
			if(PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.fullscreen.ToString()) == 1.0f)
				b = true;
			else 
				b = false;
			
			//now check if they are equal to what the new boot up, probably not but still
			if(w != Screen.width || h != Screen.height || b != Screen.fullScreen)
			{
				// Only resizes when the saved size or fullscreen flag differs from the current
				// screen, avoiding a needless mode switch.
				Screen.SetResolution(w,h,b) ;
			}
			
		}

	}

	/// <summary>
	/// The lobby error message handler has no MonoBehaviour of its own and is ticked from here
	/// every frame.
	/// </summary>
	private void Update()
	{
		//update the lobby error message handler
		LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.Update();

	}
	
	public GameSettingsDataHandler GetGameSettings()
	{
		return m_gamesettingsHandler;
	}


}
