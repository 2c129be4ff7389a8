/*
 * Coordinates the options screen. Awake picks the settings handler, ApplyChanges pushes resolution
 * and network choices, and UpdateElements reloads volume, graphics and network controls from
 * stored values. SaveSettings calls ApplyChanges and then writes through the handler returned
 * here.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{

    private GameSettingsDataHandler m_gamesettingsHandler;

    public GameObject VolumeSliders;
    public GameObject GraphicStuff;
    public NetworkOptionsSettings NetworkSettings;
    

    void Awake()
    {
        // When an object tagged MenuBackgroundPrefab exists, its GameSettingsDataInit supplies the
        // handler; otherwise the game manager's current handler is used.
        if (GameObject.FindGameObjectWithTag("MenuBackgroundPrefab") != null)
        {
            this.m_gamesettingsHandler = GameObject.FindGameObjectWithTag("MenuBackgroundPrefab").GetComponent<GameSettingsDataInit>().GetGameSettings();
        }
        else
        {
            this.m_gamesettingsHandler = GameManager.GetCurrentGameManager.CurrentGameSettingsHandler;
        }
    }

    public GameSettingsDataHandler GetGameSettingsDataHandler()
    {
        return this.m_gamesettingsHandler;
    }

    //apply the changed values
    public void ApplyChanges()
    {
        //changes values
        GraphicStuff.GetComponent<GraphicsOptions>().ApplyResolution();
        // Volumes need no step here, because each slider writes its value to PlayerPrefs as it
        // moves.
        NetworkSettings.ApplyNetworkOptionSettings();
    }

    public void HideSoundSliders()
    {
        VolumeSliders.GetComponent<VolumeSliders>().HideVolumeSlider(true);
    }

    public void HideGraphicsSettings()
    {
        GraphicStuff.GetComponent<GraphicsOptions>().HideGraphicSettings(true);
    }

    public void UpdateElements()
    {
        VolumeSliders.GetComponent<VolumeSliders>().UpdateSliders();
        GraphicStuff.GetComponent<GraphicsOptions>().UpdateGraphicsSettings();
        NetworkSettings.UpdateNetworkOptionSettings();
    }

}
