/*
 * Binds one slider to the PlayerPrefs key named by MyVolume; VolumeSliders uses it for all four
 * volume channels.
 */
using UnityEngine;

public class MusicVolumeSlider : MonoBehaviour {

    public GameSettingsDataHandler.SettingValues MyVolume;

    private UISlider m_musicSlider;

	void Awake () {
        m_musicSlider = gameObject.GetComponent<UISlider>();
        m_musicSlider.sliderValue = PlayerPrefs.GetFloat(MyVolume.ToString());
	}

    public void UpdateSlider()
    {
        m_musicSlider.sliderValue = PlayerPrefs.GetFloat(MyVolume.ToString());
    }
	
	void OnSliderChange(float amount)
	{               
        // Each change is written at once, not on save, and is echoed to the percentage label in a
        // child.
        PlayerPrefs.SetFloat(MyVolume.ToString(), amount);
        
        gameObject.GetComponentInChildren<VolumeSliderValue>().UpdateSliderValue(amount);
	}
}
