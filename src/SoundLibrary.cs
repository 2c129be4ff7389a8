/*
 * Exposes the clip arrays filled in the Unity inspector, one per sound category, for SoundManager
 * to index into. Each array's order must follow the positions SoundManager uses: enum declaration
 * order, or the fixed indices its weapon methods pick.
 */
using UnityEngine;

public class SoundLibrary :MonoBehaviour
{
    public AudioClip[] MusicArray;
    public AudioClip[] SoundEffectArray;
    public AudioClip[] BuildingPlacementArray;
    public AudioClip[] WeaponHitArray;
    public AudioClip[] WeaponShootArray;
    public AudioClip[] DefenceEventsArray;

    #region Getters

    public AudioClip[] GetMusicArray() {return this.MusicArray;}
    public AudioClip[] GetSoundEffectArray() {return this.SoundEffectArray;}
    public AudioClip[] GetBuildingSounds() {return this.BuildingPlacementArray;}
    public AudioClip[] GetWeaponHitSounds() {return this.WeaponHitArray;}
    public AudioClip[] GetWeaponShootingSounds() {return this.WeaponShootArray;}
    public AudioClip[] GetDefenceSounds() {return DefenceEventsArray;}

    #endregion
}
