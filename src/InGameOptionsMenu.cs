/*
 * Forwards in-game options actions to the volume slider and graphics objects assigned in the
 * inspector, each of which must carry the named component. UpdateElements refreshes both from
 * their stored values; unlike OptionsMenu, it has no network section.
 */
using UnityEngine;

public class InGameOptionsMenu : MonoBehaviour
{
    public GameObject VolumeSliders;
    public GameObject GraphicStuff;

    public void ChangeResolution()
    {
        GraphicStuff.GetComponent<GraphicsOptions>().ApplyResolution();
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
    }

}
