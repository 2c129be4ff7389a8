/*
 * Groups the four volume sliders, each expected to carry a MusicVolumeSlider, and reloads them
 * together from PlayerPrefs. Hiding sets the panel alpha to 0 rather than disabling the object, so
 * the sliders stay active; passing false restores alpha 1.
 */
using UnityEngine;

public class VolumeSliders : MonoBehaviour
{

    
    public GameObject MasterVolumeSlider;
    public GameObject MusicVolumeSlider;
    public GameObject SoundFXSlider;
    public GameObject AmbientVolumeSlider;

    
    public void UpdateSliders()
    {


        MasterVolumeSlider.GetComponent<MusicVolumeSlider>().UpdateSlider();
        MusicVolumeSlider.GetComponent<MusicVolumeSlider>().UpdateSlider();
        SoundFXSlider.GetComponent<MusicVolumeSlider>().UpdateSlider();
        AmbientVolumeSlider.GetComponent<MusicVolumeSlider>().UpdateSlider();
    }

    public void HideVolumeSlider(bool hide)
    {
        if(hide)
        {
            gameObject.GetComponent<UIPanel>().alpha = 0;
        }
        else
        {
            gameObject.GetComponent<UIPanel>().alpha = 1;
        }
    }
}
