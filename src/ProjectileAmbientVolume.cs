/*
 * Each frame while the action view is shown, sets the attached audio volume to the stored master
 * volume times the sound-effects volume.
 */
using UnityEngine;

public class ProjectileAmbientVolume : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if(GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView().Equals(ViewManager.GameView.ActionView))
		{
			gameObject.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.master_volume.ToString()) * PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.soundfx_volume.ToString());
		}
	}
}
