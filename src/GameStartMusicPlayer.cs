using UnityEngine;

public class GameStartMusicPlayer : MonoBehaviour {
	float m_musicVolume;
	
	// Update is called once per frame
	void Update () {
		//Updates the musicplayer volume
		m_musicVolume = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.master_volume.ToString())*PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.music_volume.ToString());
		// Looked up every frame, so the volume follows settings changes while music plays; e.g.
		// master 0.5 times music 0.8 gives 0.4.
		this.gameObject.GetComponent<UnityEngine.AudioSource>().volume = m_musicVolume;
	}
}
