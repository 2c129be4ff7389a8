/*
 * Each frame sets the attached AudioSource volume to the stored master volume times the stored
 * ambient volume, for example 0.5 × 0.8 = 0.4.
 */
using UnityEngine;

public class PlanetAmbientVolume : MonoBehaviour
{

    public PlanetAmbientVolume()
    {

    }

	// Update is called once per frame
	void Update ()
    {
		gameObject.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.master_volume.ToString()) * PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.ambient_volume.ToString());
	}
}
