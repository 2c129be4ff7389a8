using UnityEngine;

/// <summary>
/// Holds one child object per graphics option; HideGraphicSettings and UpdateGraphicsSettings
/// expect each to carry the components they look up, or GetComponent returns null and the call
/// throws.
/// </summary>
public class GraphicsOptions : MonoBehaviour {	
	
	public GameObject Resolution;
	public GameObject AspectRation;
	public GameObject FullScreen;
	public GameObject AnisoFil;	
	public GameObject AntiAliasing;	
	public GameObject VSync;
	public GameObject FrameLock;
	public GameObject QualityPreset;

    /// <summary>
    /// Set by any list selection and cleared on refresh or apply, so ApplyResolution only writes
    /// settings and PlayerPrefs after the player has touched an option.
    /// </summary>
    bool changedGraphicsOptions = false;

	public void HideGraphicSettings(bool hide)
	{
		// Hiding sets every option panel's alpha to 0 and showing sets it to 1; the panels stay
		// active, only their drawing changes.
		float alpha = 0.0f;

		if(hide) alpha = 0.0f;
		else alpha = 1.0f;

		Resolution.GetComponent<UIPanel>().alpha = alpha;
		AspectRation.GetComponent<UIPanel>().alpha = alpha;
		FullScreen.GetComponent<UIPanel>().alpha = alpha;
		AnisoFil.GetComponent<UIPanel>().alpha = alpha;		
		AntiAliasing.GetComponent<UIPanel>().alpha = alpha;
		VSync.GetComponent<UIPanel>().alpha = alpha;
		FrameLock.GetComponent<UIPanel>().alpha = alpha;
		QualityPreset.GetComponent<UIPanel>().alpha = alpha;
	}

    public void OnSelectionChange()
    {
        changedGraphicsOptions = true;
    }

    public void UpdateGraphicsSettings()
    {
        // Cleared before the lists refresh, so selection events raised while they rebuild do not
        // count as a player change.
        changedGraphicsOptions = false;
        Resolution.GetComponent<ResolutionList>().UpdateList();
        FullScreen.GetComponent<FullScreenList>().UpdateList();
        QualityPreset.GetComponent<GraphicsPresetList>().UpdateList();
    }

    /// <summary>
    /// Apply the graphic settings the user input
    /// </summary>
    public void ApplyResolution()
    {
        // get current resolution
        int width = Screen.width;
        // Without a change these keep the current screen size, and nothing is applied or saved.
        int height = Screen.height;
        bool isFullScreen = false;
        int presetSettings = 0;

        // if the player touch any graphics settings
        if (changedGraphicsOptions)
        {
            // extract the user input resolution. width and height are passed by reference
            Resolution.GetComponentInChildren<ResolutionList>().GetSelectedResolution(ref width, ref height);

            //extract the fullscreen/windowed mode the user has selected
            isFullScreen = FullScreen.GetComponentInChildren<FullScreenList>().GetFullScreenSelection();

            // extract the graphics preset the user has selected
            presetSettings = QualityPreset.GetComponentInChildren<GraphicsPresetList>().GetPresetSetting();
            
            // game first needs to know what the quality preset user has selected
            QualitySettings.SetQualityLevel(presetSettings);
            // saved the quality settings user has selected
            PlayerPrefs.SetFloat(GameSettingsDataHandler.SettingValues.quality_setting.ToString(),(float)presetSettings);

            // switch to the selected resolution and full screen/windowed mode
            Screen.SetResolution(width, height, isFullScreen);
            // save the selected resolution settings
            PlayerPrefs.SetFloat(GameSettingsDataHandler.SettingValues.screen_width.ToString(), (float)width);
            // Width, height and preset are stored as floats, e.g. 1920 is saved as 1920.0, and
            // fullscreen as 1 or 0.
            PlayerPrefs.SetFloat(GameSettingsDataHandler.SettingValues.screen_height.ToString(), (float)height);
            // save the selected fullscreen/windowed mode
            PlayerPrefs.SetFloat(GameSettingsDataHandler.SettingValues.fullscreen.ToString(), isFullScreen ? 1 : 0);

            // physically save all the settings
            PlayerPrefs.Save();

            // reset so that we don't reapply the settings again until the user actually changes the graphics settings again
            changedGraphicsOptions = false;
        }
    }
}
