/*
 * Plays the game's music and sound effects through a lazily created singleton that drives child
 * AudioSources under a scene GameObject carrying a SoundLibrary. The constructor maps each enum
 * value to its declaration position, and those positions index the SoundLibrary arrays.
 * InitSoundManager must run before SoundManagerUpdate or UsePlaylist, because it builds the four
 * music sources, the pool of effect sources and the playlists they dereference. Each frame
 * SoundManagerUpdate rereads volumes from PlayerPrefs, reapplies the chosen playlist, advances
 * clips, fades sources toward their target volumes and pauses silent ones. Positional requests
 * play on temporary child objects and skip a clip already requested since the recent-clip list was
 * last cleared, which happens every half second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager  
{

    #region variables

    /// <summary>
    /// Each dictionary maps an enum value to its declaration position, filled by the
    /// create...Library methods in the constructor; that position is the index into the matching
    /// SoundLibrary array.
    /// </summary>
    public Dictionary<MusicLibrary, int> MusicDictionary = new Dictionary<MusicLibrary, int>();
    public Dictionary<SoundEffectLibrary, int> SoundFXDictionary = new Dictionary<SoundEffectLibrary, int>();
    public Dictionary<BuildingPlacement, int> BuildingFXDictionary = new Dictionary<BuildingPlacement, int>();
    public Dictionary<WeaponHit, int> WeaponHitFXDictionary = new Dictionary<WeaponHit, int>();
    public Dictionary<WeaponLaunch, int> WeaponLaunchFXDictionary = new Dictionary<WeaponLaunch, int>();
    public Dictionary<DefenceEvents, int> DefenceSoundFXDictionary = new Dictionary<DefenceEvents, int>();
   /// <summary>
   /// Order must match SoundLibrary.MusicArray: music_preparation1 is index 0 and amb_space index
   /// 6, so the array needs seven clips in this order.
   /// </summary>
   public enum MusicLibrary
    {
        music_preparation1,
        music_preparation2,
        music_preparation3,
        music_targeting1,
        music_attack1,
        music_attack2,
        amb_space,

    }
    /// <summary>
    /// Positions index SoundEffectArray, for example hud_endturn is 3 and hover is 14.
    /// </summary>
    public enum SoundEffectLibrary
    {
        mainmenu_ui_select,
        mainmenu_ui_placeholder,
        hud_build,
        hud_endturn,
        hud_intelligence,
        hud_overview,
        hud_techtree,
        hud_targeting,
        promt_close,
        prompt_insfenergy,
        grid_connect,
        target_confirm,
        select_building,
        promt_research_complete,
        hover,
    }
    /// <summary>
    /// Positions index BuildingPlacementArray, from buildv_laser_place at 0 to buildv_shield_place
    /// at 10.
    /// </summary>
    public enum BuildingPlacement
    {
        buildv_laser_place,
        buildv_mine_place,
        buildv_mine_water_place,
        buildv_missile_place,
        buildv_nuclearplant_place,
        buildv_railgun_place,
        buildv_solarplant_place,
        buildv_kinetic_comms_place,
        buildv_rtarray_place,
        buildv_solar_laser_place,
        buildv_shield_place,
    }
    /// <summary>
    /// For hits only the dictionary keys matter; PlayWeaponHitSound picks array indices itself, so
    /// these positions do not select clips.
    /// </summary>
    public enum WeaponHit
    {
        building_hit,
        surface_hit,
        water_hit,
        basic_explosion
    }
    /// <summary>
    /// As with WeaponHit, these positions only serve the ContainsKey check; PlayWeaponShootinSound
    /// sets the array indices directly.
    /// </summary>
    public enum WeaponLaunch
    {
        launch_railgun,
        launch_missile,
        launch_laser,
        launch_solar_laser,
        launch_asteroid_diversion
    }
    /// <summary>
    /// kinetic_defence selects DefenceEventsArray[0] and shield_defence selects
    /// DefenceEventsArray[1].
    /// </summary>
    public enum DefenceEvents
    {
        kinetic_defence,
        shield_defence,
    }
    /// <summary>
    /// Selects which of the three music sources UsePlaylist targets; the ambient source has no
    /// entry here.
    /// </summary>
    public enum MusicPlaylist
    {
        OverviewMusic,
        TargetingMusic,
        ActionMusic,
    }

    /// <summary>
    /// Scene object passed to InitSoundManager; it parents every created source and must carry the
    /// SoundLibrary that all clip lookups read.
    /// </summary>
    private GameObject m_SoundManager;
   /// <summary>
   /// Pool of m_maxEffects non-positional sources used by PlaySoundEffect(effect).
   /// </summary>
   private List<GameObject> m_soundFXObjectList;

   
    /// <summary>
    /// Clip rotations for each music source, built once by CreatePlaylists from fixed MusicLibrary
    /// entries.
    /// </summary>
    private List<AudioClip> m_overviewPlaylist;
    private List<AudioClip> m_targetingPlaylist;
    private List<AudioClip> m_actionPlaylist;
    private List<AudioClip> m_ambientPlaylist;
    /// <summary>
    /// One child object with an AudioSource per playlist, created silent by createSoundObjects.
    /// </summary>
    private GameObject m_overviewMusic;
    private GameObject m_targetingMusic;
    private GameObject m_actionMusic;
    private GameObject m_ambientMusic;
   /// <summary>
   /// Clip last recorded by UsePlaylist; a change resyncs m_musicTimer to the source's playback
   /// time.
   /// </summary>
   private AudioClip m_currentMusic;

   /// <summary>
   /// Size of the effect pool; when none of the pooled sources reports idle,
   /// PlaySoundEffect(effect) plays nothing.
   /// </summary>
   private int m_maxEffects = 3;
   /// <summary>
   /// Next clip index for each playlist; updatePlaylistState wraps it to 0 once it passes the last
   /// clip.
   /// </summary>
   private int m_overviewPlaylistState = 0;
   private int m_targetingPlaylistState = 0;
   private int m_actionPlaylistState = 0;

   /// <summary>
   /// Target volumes that CheckSoundVolumes fades toward; 0 means fade out, and any positive value
   /// is replaced there by m_musicVolume.
   /// </summary>
   private float m_overviewMusicVolume;
   private float m_targetingMusicVolume;
   private float m_actionMusicVolume;
   private float m_ambientMusicVolume;
    /// <summary>
    /// Playlist and source last chosen by UsePlaylist, which checkIfMusicIsSilent reapplies every
    /// frame; the object stays null until UsePlaylist first runs.
    /// </summary>
    private MusicPlaylist m_currentplayList;
    private GameObject m_currentPlaylistObject;

    //monitoring timer for overlapping sond effects
   private float m_overlappingTimer;
   /// <summary>
   /// Seconds of play counted by updatePlaylistState to detect the end of a clip; one field shared
   /// by all three playlists.
   /// </summary>
   private float m_musicTimer;
   /// <summary>
   /// Seconds after which the list of recently requested positional clips is cleared.
   /// </summary>
   private float m_overlappingTimeWall = 0.5f;


   /// <summary>
   /// Defaults only until the first SoundManagerUpdate replaces them with master volume times the
   /// per-category PlayerPrefs setting.
   /// </summary>
   private float m_sfxVolume = 0.5f;
   private float m_musicVolume = 0.5f;


    /// <summary>
    /// Clips requested positionally since the last clear, read by checkForOverlappingSoundEffects.
    /// </summary>
    private List<AudioClip> m_playing3Dsounds;

   /// <summary>
   /// Fade durations in seconds for a full swing at the current music volume: 1 s down, 4 s up.
   /// </summary>
   private float m_crossFadeOut = 1.0f;
   private float m_crossFadeIn = 4.0f;

   /// <summary>
   /// When true, sources at volume 0 are paused each frame and UsePlaylist calls Play on its chosen
   /// source if it is not playing.
   /// </summary>
   private bool m_pauseMusicWhenSilent = true;

    #endregion
    /// <summary>
    /// Private, so instances come only from GetCurrentSoundManager; Dictionary.Add would throw if
    /// the dictionaries were filled twice on one instance, and the constructor is their only
    /// filler.
    /// </summary>
    private SoundManager(){
        this.m_soundFXObjectList = new List<GameObject>();
        m_playing3Dsounds = new List<AudioClip>();
        createMusicLibrary();
        createSoundEffectLibrary();
        createBuildingPlacementLibrary();
        createDefenceSoundsLibrary();
        createWeaponHitLibrary();
        createWeaponLaunchLibrary();
    }
    private static SoundManager m_Instance = null;
    /// <summary>
    /// Creates the singleton on first call and returns that same instance afterwards; it holds no
    /// scene object until InitSoundManager binds one.
    /// </summary>
    public static SoundManager GetCurrentSoundManager() {
        if (m_Instance == null)
        {
            m_Instance = new SoundManager();
        }
        return m_Instance;
    }

    #region general

    /// <summary>
    /// The ref parameter is only read and stored. Clearing the effect list before
    /// createSoundObjects means the pool holds only the sources made by this call, and
    /// silenceAllMusic zeroes the targets so nothing fades in until UsePlaylist picks a playlist.
    /// </summary>
    public void InitSoundManager(ref GameObject soundManagerRefrence ){
        this.m_SoundManager = soundManagerRefrence;
        this.m_soundFXObjectList.Clear();
        createSoundObjects();
        this.CreatePlaylists();
        silenceAllMusic();
    }

   /// <summary>
   /// Order matters: volumes are read first so the silence check and UsePlaylist see this frame's
   /// settings, playlists start or advance clips before the fades move each volume, and pausing
   /// runs last so only sources faded fully to 0 stop.
   /// </summary>
   public void SoundManagerUpdate() {
        updateVolume();
        checkIfMusicIsSilent();
        updatePlaylists();
        updatePlaylistVolumes();
        updateOverlappingSoundEffects();
        if (m_pauseMusicWhenSilent) {pauseMusicWhenSilent();}
   }

   private void updateVolume() {
        // PlayerPrefs.GetFloat returns 0 for a missing key, so an unset master volume silences
        // everything; master 0.8 and music 0.5 give m_musicVolume 0.4.
        m_musicVolume = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.master_volume.ToString()) * PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.music_volume.ToString());
        m_sfxVolume = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.master_volume.ToString()) * PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.soundfx_volume.ToString());
        m_ambientMusicVolume = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.master_volume.ToString()) * PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.ambient_volume.ToString());
   }
   private void checkIfMusicIsSilent()
   {
        // Does nothing until UsePlaylist has chosen a source.
        if (m_currentPlaylistObject != null)
        {
            // The fade step in CheckSoundVolumes scales with m_musicVolume, so at 0 it would not
            // move; the current source is therefore zeroed directly.
            if (m_musicVolume == 0f)
            {
                this.silenceAllMusic();
                m_currentPlaylistObject.GetComponent<AudioSource>().volume = 0f;
            }
            else
            {
                // Reapplying the playlist every frame copies the latest m_musicVolume into its
                // target and calls Play on the source if it is not playing.
                this.UsePlaylist(this.m_currentplayList);
            }
        }
   }
   private void updatePlaylistVolumes() {
       CheckSoundVolumes(m_overviewMusic.GetComponent<AudioSource>(), m_overviewMusicVolume);
       CheckSoundVolumes(m_targetingMusic.GetComponent<AudioSource>(), m_targetingMusicVolume);
       CheckSoundVolumes(m_actionMusic.GetComponent<AudioSource>(), m_actionMusicVolume);
       CheckSoundVolumes(m_ambientMusic.GetComponent<AudioSource>(), m_ambientMusicVolume);
   }

   /// <summary>
   /// Moves a source's volume one frame toward the target at a speed proportional to m_musicVolume,
   /// clamping so it never overshoots. With m_musicVolume 0.5 and a 0.02 s frame it steps down by
   /// 0.5 / 1 * 0.02 = 0.01 (0.5 to 0 in 1 s) and up by 0.5 / 4 * 0.02 = 0.0025 (0 to 0.5 in 4 s).
   /// </summary>
   private void CheckSoundVolumes(AudioSource playlistObjectAudio, float targetVolume) {
       // Any positive target is treated as on and replaced with the current music volume, so the
       // stored target only decides between on and off.
       if (targetVolume > 0f) { targetVolume = m_musicVolume; }
       if (playlistObjectAudio.volume != targetVolume) {
           float difference = playlistObjectAudio.volume - targetVolume;
           if (difference > 0) // If volume is going down
           {
               playlistObjectAudio.volume = playlistObjectAudio.volume - ((m_musicVolume / m_crossFadeOut) * Time.deltaTime);
               if (playlistObjectAudio.volume <= targetVolume) {
                   playlistObjectAudio.volume = targetVolume;
               }
           }
           // if volume is going up
           else { 
               playlistObjectAudio.volume = playlistObjectAudio.volume + ((m_musicVolume / m_crossFadeIn) * Time.deltaTime);
               if (playlistObjectAudio.volume >= targetVolume) {
                   playlistObjectAudio.volume = targetVolume;
               }
           }

       }
   }

   /// <summary>
   /// The fade clamps to exactly 0, so this test matches. A paused source reports isPlaying false,
   /// and since its target is 0 updatePlaylistState neither restarts it nor counts time for it.
   /// </summary>
   private void pauseMusicWhenSilent() {
       if (m_overviewMusic.GetComponent<AudioSource>().volume == 0f) {
           m_overviewMusic.GetComponent<AudioSource>().Pause();
       }
       if (m_targetingMusic.GetComponent<AudioSource>().volume == 0f) {
           m_targetingMusic.GetComponent<AudioSource>().Pause();
       }
       if (m_actionMusic.GetComponent<AudioSource>().volume == 0f) {
           m_actionMusic.GetComponent<AudioSource>().Pause();
       }
       if (m_ambientMusic.GetComponent<AudioSource>().volume == 0f) {
           m_ambientMusic.GetComponent<AudioSource>().Pause();
       }
   }

    #endregion

   #region music   
/// <summary>
/// Zeroes every target, then sets only the chosen playlist's target to m_musicVolume, so the others
/// fade out over m_crossFadeOut while this one fades in over m_crossFadeIn. Reads the music
/// sources, so InitSoundManager must have run.
/// </summary>
public void UsePlaylist(MusicPlaylist playlist)
{
    this.silenceAllMusic();
    this.m_currentplayList = playlist;
    if (playlist == MusicPlaylist.OverviewMusic)
    {
        m_overviewMusicVolume = (m_musicVolume);
        m_currentPlaylistObject = m_overviewMusic;
        if (m_pauseMusicWhenSilent && !m_overviewMusic.GetComponent<AudioSource>().isPlaying)
        {
            m_overviewMusic.GetComponent<AudioSource>().Play();
        }
    }
    else if (playlist == MusicPlaylist.TargetingMusic)
    {
        m_targetingMusicVolume = (m_musicVolume);
        m_currentPlaylistObject = m_targetingMusic;
        if (m_pauseMusicWhenSilent && !m_targetingMusic.GetComponent<AudioSource>().isPlaying)
        {
            m_targetingMusic.GetComponent<AudioSource>().Play();
        }
    }
    else if (playlist == MusicPlaylist.ActionMusic)
    {
        m_actionMusicVolume = (m_musicVolume);
        m_currentPlaylistObject = m_actionMusic;
        if (m_pauseMusicWhenSilent && !m_actionMusic.GetComponent<AudioSource>().isPlaying)
        {
            m_actionMusic.GetComponent<AudioSource>().Play();
        }
    }
    // When the source's clip differs from the last recorded one, m_musicTimer is resynced to that
    // source's playback position so end-of-clip detection in updatePlaylistState measures the
    // right clip.
    if (m_currentPlaylistObject.GetComponent<AudioSource>().clip != m_currentMusic)
    {
        m_currentMusic = m_currentPlaylistObject.GetComponent<AudioSource>().clip;
        m_musicTimer = m_currentPlaylistObject.GetComponent<AudioSource>().time;
    }
}
#endregion

    #region sound effects 3d
   //Use to play a non-positional sound effect on a free sound effect object.
    public void PlaySoundEffect( SoundEffectLibrary effect) {
       // Uses the first pooled source whose isPlaying is false and stops searching; if all pooled
       // sources are playing, nothing plays. The clip is SoundEffectArray at the enum's position,
       // and this path ignores the overlap list.
       if (SoundFXDictionary.ContainsKey(effect)) {
           for (int i = 0; i < m_soundFXObjectList.Count; i++) {
               if (!m_soundFXObjectList[i].GetComponent<AudioSource>().isPlaying) { // If soundeffect object is not playing
                   m_soundFXObjectList[i].GetComponent<AudioSource>().volume = this.m_sfxVolume;
                   m_soundFXObjectList[i].GetComponent<AudioSource>().PlayOneShot(this.m_SoundManager.GetComponent<SoundLibrary>().GetSoundEffectArray()[this.SoundFXDictionary[effect]]);
                   break;
               }
           }
       }
   }

    //use this for building sounds
    public void PlayBuildingPlacementSoundEffect(BuildingPlacement effect, GameObject place) {
        // The ranges become the temporary source's minDistance and maxDistance; with no
        // ContainsKey check here, the enum position is used directly as the array index.
        float shortRange = 30.0f;
        float longRange = 200.0f;

        AudioClip buildingSound = m_SoundManager.GetComponent<SoundLibrary>().GetBuildingSounds()[BuildingFXDictionary[effect]];

        PlaySoundEffectAtLocation(buildingSound, place, shortRange, longRange);
        // Recorded after the call, so a further request for this clip before the next clear is
        // skipped; the other positional methods do the same.
        m_playing3Dsounds.Add(buildingSound);
    }

    //use this for weaponhits sounds
    public void PlayWeaponHitSound(WeaponHit hitType, GameObject place) {

        // The dictionary is used only for this key check; the clip index is chosen below from
        // fixed positions.
        if (WeaponHitFXDictionary.ContainsKey(hitType)) {

            float shortRange = 1000.0f;
            float longRange = 11000.0f;

            AudioClip[] sounds = m_SoundManager.GetComponent<SoundLibrary>().GetWeaponHitSounds();
            AudioClip soundToPlay;
            int randomSoundIndex = 0;
            //Basic explotion
            if (hitType.Equals(WeaponHit.basic_explosion)) {
                // Always the first clip of the hit array.
                randomSoundIndex = 0;
            }
            //building hit
            else if (hitType.Equals(WeaponHit.building_hit)) {
                // Random.Range with int arguments excludes the maximum, so this yields 1 or 2;
                // surface gives 7 or 8 and water 13 or 14, so WeaponHitArray needs at least 15
                // clips.
                randomSoundIndex = UnityEngine.Random.Range(1, 3);
            }
            //surface hit
            else if (hitType.Equals(WeaponHit.surface_hit)) {
                randomSoundIndex = UnityEngine.Random.Range(7,9);
            }
            // water hit
            else if (hitType.Equals(WeaponHit.water_hit)) {
                randomSoundIndex = UnityEngine.Random.Range(13,15);
            }
            soundToPlay = sounds[randomSoundIndex];

            PlaySoundEffectAtLocation(soundToPlay, place, shortRange, longRange);
            m_playing3Dsounds.Add(soundToPlay);
        }
    }

    //use this for shooting weaponsound
    public void PlayWeaponShootinSound(WeaponLaunch weaponType, GameObject place) {
        if (WeaponLaunchFXDictionary.ContainsKey(weaponType)) {

            float shortRange = 1000.0f;
            float longRange = 10000.0f;
            AudioClip[] sounds = m_SoundManager.GetComponent<SoundLibrary>().GetWeaponShootingSounds();
            AudioClip soundToPlay;
            int randomSoundIndex = 0;
            if (weaponType.Equals(WeaponLaunch.launch_railgun)) {
                // Railgun picks clip 0 or 1 at random; the other launches use fixed clips 6 to 9,
                // so WeaponShootArray needs at least 10 entries.
                randomSoundIndex = UnityEngine.Random.Range(0, 2);
            }
            else if (weaponType.Equals(WeaponLaunch.launch_laser)) {
                randomSoundIndex = 7;
            }
            else if (weaponType.Equals(WeaponLaunch.launch_missile)) {
                randomSoundIndex = 6;
            }
            else if (weaponType.Equals(WeaponLaunch.launch_solar_laser)) {
                randomSoundIndex = 8;
            }
            else if (weaponType.Equals(WeaponLaunch.launch_asteroid_diversion)) {
                randomSoundIndex = 9;
            }
            soundToPlay = sounds[randomSoundIndex];

            PlaySoundEffectAtLocation(soundToPlay, place, shortRange, longRange);
            m_playing3Dsounds.Add(soundToPlay);
        }
    }

    /// <summary>
    /// Unlike the weapon methods, the clip index here is the enum position from the dictionary.
    /// </summary>
    public void PlayDefenceSounds(DefenceEvents defenseType, GameObject place) {
        if (DefenceSoundFXDictionary.ContainsKey(defenseType)) {
            float shortRange = 1000.0f;
            float longRange = 10000.0f;
            AudioClip sound = m_SoundManager.GetComponent<SoundLibrary>().GetDefenceSounds()[DefenceSoundFXDictionary[defenseType]];
            PlaySoundEffectAtLocation(sound, place, shortRange, longRange);
            m_playing3Dsounds.Add(sound);
        }
    }
   //use this for playing sound at specified object.
    public void PlaySoundEffect(SoundEffectLibrary effect, GameObject place) {

        // Shares SoundEffectArray indexing with PlaySoundEffect(effect) but plays on a temporary
        // object at place and is subject to the overlap check.
        float shortRange = 100.0f;
        float longRange = 1000.0f;

       if (SoundFXDictionary.ContainsKey(effect)) {
           AudioClip sound =
           this.m_SoundManager.GetComponent<SoundLibrary>().GetSoundEffectArray()[this.SoundFXDictionary[effect]];
           PlaySoundEffectAtLocation(sound, place, shortRange, longRange);
           m_playing3Dsounds.Add(sound);
       }
   }

    //private function actually playing sounds
  private void PlaySoundEffectAtLocation(AudioClip sound,GameObject place, float minDistance, float maxDistance) {

      // A clip already requested since the last clear is dropped, not queued.
      if (!checkForOverlappingSoundEffects(sound)) {
          // A new object per sound lets several different clips play at once at different places.
          GameObject soundObject = new GameObject("_tempSoundObject");
          soundObject.AddComponent<AudioSource>();
          // Parenting to place puts the source at place's position and moves it with place;
          // destroying place also destroys this child.
          soundObject.transform.parent = place.transform;
          soundObject.transform.localPosition = new Vector3(0, 0, 0);
          soundObject.GetComponent<AudioSource>().volume = this.m_sfxVolume;
          // Doppler off keeps the pitch steady when place or the listener moves.
          soundObject.GetComponent<AudioSource>().dopplerLevel = 0f;
          soundObject.GetComponent<AudioSource>().minDistance = minDistance;
          soundObject.GetComponent<AudioSource>().maxDistance = maxDistance;
          soundObject.GetComponent<AudioSource>().PlayOneShot(sound);
          // The object removes itself after sound.length seconds, which covers the clip at the
          // default pitch.
          GameObject.Destroy(soundObject, sound.length);
      }
      else {
          //if sound is overlapping skip this time
      }
  }

    //simple control if sound is already playing, dont play it again

    private bool checkForOverlappingSoundEffects(AudioClip audioclip) {
        // Linear scan with Equals that keeps looping after a match; the list may hold the same
        // clip several times because callers add it on every request.
        bool audioping = false;
        for (int i = 0; i < m_playing3Dsounds.Count; i++) {
            if (audioclip.Equals(m_playing3Dsounds[i])) {
                audioping = true;
            }
        }
        return audioping;

    }

  //Controls the 3dsound and makes sure that the don't play multiple times at the same time
    private void updateOverlappingSoundEffects() {
        // The window is shared, not per clip: a clip played 0.4 s into the window can repeat 0.1 s
        // later when the list clears at 0.5 s, while one played just after a clear is blocked for
        // nearly the full 0.5 s.
        m_overlappingTimer += 1 * Time.deltaTime;
        if (m_overlappingTimer >= m_overlappingTimeWall) {
            m_playing3Dsounds.Clear();
            m_overlappingTimer = 0;
        }
    }


    #endregion

    #region Change volume

    /// <summary>
    /// These three setters last only until the next SoundManagerUpdate, where updateVolume
    /// overwrites them from PlayerPrefs.
    /// </summary>
    public void ChangeMusicVolume(float volume) {
        m_musicVolume = volume;
    }

    public void ChangeSFXVolume(float volume) {
         m_sfxVolume = volume;
    }

    public void SpaceAmbienceVolume(float volume) {
        m_ambientMusicVolume = volume;
    }

    /// <summary>
    /// Only the three playlist targets are zeroed; the ambient target is untouched, and
    /// CheckSoundVolumes fades the sources down rather than cutting them.
    /// </summary>
    private void silenceAllMusic() {
        m_overviewMusicVolume = 0f;
        m_targetingMusicVolume = 0f; 
        m_actionMusicVolume = 0f;
    }

    #endregion

    /// <summary>
    /// Enum.GetValues returns values in ascending numeric order, which for these implicitly
    /// numbered enums is declaration order, so values map to 0, 1, 2 and so on; music_targeting1
    /// maps to 3. Inserting an enum member shifts every later index, and the SoundLibrary array
    /// must be reordered to match.
    /// </summary>
    private void createMusicLibrary() {
        //Get enum count and increment dictionary with one
        int counter = 0;
        foreach (MusicLibrary library in Enum.GetValues(typeof(MusicLibrary))) {
            MusicDictionary.Add(library, counter); 
            counter++;
        }
    }

    private void createSoundEffectLibrary() {
        //Get enum count and increment dictionary with one
        int counter = 0;
        foreach (SoundEffectLibrary library in Enum.GetValues(typeof(SoundEffectLibrary))) {
            SoundFXDictionary.Add(library, counter);
            counter++;
        }
    }

    private void createBuildingPlacementLibrary() {
        //Get enum count and increment dictionary with one
        int counter = 0;
        foreach (BuildingPlacement library in Enum.GetValues(typeof(BuildingPlacement))) {
            BuildingFXDictionary.Add(library, counter);
            counter++;
        }
    }

    private void createWeaponHitLibrary() {
        //Get enum count and increment dictionary with one
        int counter = 0;
        foreach (WeaponHit library in Enum.GetValues(typeof(WeaponHit))) {
            WeaponHitFXDictionary.Add(library, counter);
            counter++;
        }
    }

    private void createWeaponLaunchLibrary() {
        //Get enum count and increment dictionary with one
        int counter = 0;
        foreach (WeaponLaunch library in Enum.GetValues(typeof(WeaponLaunch))) {
            WeaponLaunchFXDictionary.Add(library, counter);
            counter++;
        }
    }

    private void createDefenceSoundsLibrary() {

        int counter = 0;
        foreach (DefenceEvents library in Enum.GetValues(typeof(DefenceEvents))) {
            DefenceSoundFXDictionary.Add(library, counter);
            counter++;
        }
    }

    #region Playlists

   /// <summary>
   /// All three calls share m_musicTimer, so every playing source adds this frame's time to it.
   /// </summary>
   private void updatePlaylists() {

       updatePlaylistState(m_overviewMusic.GetComponent<AudioSource>(), m_overviewMusicVolume, m_overviewPlaylist, ref m_overviewPlaylistState);
       updatePlaylistState(m_actionMusic.GetComponent<AudioSource>(), m_actionMusicVolume, m_actionPlaylist, ref m_actionPlaylistState);
        updatePlaylistState(m_targetingMusic.GetComponent<AudioSource>(), m_targetingMusicVolume, m_targetingPlaylist, ref m_targetingPlaylistState);

   }

   /// <summary>
   /// Starts the next clip when the source is stopped but meant to be audible, and switches once
   /// m_musicTimer reaches the current clip's length. With the two-clip overview playlist, state 0
   /// plays clip 0 and becomes 1, then clip 1 and becomes 2, which wraps to 0 on the next start.
   /// The playlist must hold at least one clip, since index 0 is read after wrapping.
   /// </summary>
   private void updatePlaylistState(AudioSource musicplayListObject, float targetVolume, List<AudioClip> playlist, ref int playlistCurrentState) {

        if (!musicplayListObject.isPlaying && targetVolume != 0) {
            if (playlistCurrentState > playlist.Count - 1) { playlistCurrentState = 0; }
            // The new clip starts at the target level directly instead of fading in.
            musicplayListObject.volume = targetVolume;
            musicplayListObject.clip = playlist[playlistCurrentState];
            m_musicTimer = 0f;
            musicplayListObject.Play();
            playlistCurrentState += 1;
        }
        if (musicplayListObject.isPlaying) {
            m_musicTimer += 1 * Time.deltaTime;
            // Counting elapsed time instead of waiting for isPlaying to turn false lets the next
            // clip start while the source still reports playing.
            if (m_musicTimer >= musicplayListObject.clip.length) {
                if (playlistCurrentState > playlist.Count - 1) { playlistCurrentState = 0; }
                musicplayListObject.volume = targetVolume;
                musicplayListObject.clip = playlist[playlistCurrentState];
                m_musicTimer = 0f;
                musicplayListObject.Play();
                playlistCurrentState += 1;
            }
        }
   }

   /// <summary>
   /// Reads MusicArray through the stored manager object, so it must follow the assignment in
   /// InitSoundManager.
   /// </summary>
   private void CreatePlaylists() {
        this.createOverviewPlaylist();
        this.createTargetingPlaylist();
        this.createActionPlaylist();
        this.createAmbientPlaylist();
   }
   private void createOverviewPlaylist()
   {
        m_overviewPlaylist = new List<AudioClip>();
        // With a null music array the overview playlist stays empty; otherwise it rotates
        // MusicArray[0] and MusicArray[2], preparation1 and preparation3.
        if (m_SoundManager.GetComponent<SoundLibrary>().GetMusicArray() != null)
        {
            m_overviewPlaylist.Add(m_SoundManager.GetComponent<SoundLibrary>().GetMusicArray()[MusicDictionary[MusicLibrary.music_preparation1]]);
            m_overviewPlaylist.Add(m_SoundManager.GetComponent<SoundLibrary>().GetMusicArray()[MusicDictionary[MusicLibrary.music_preparation3]]);
        }
   }

   private void createTargetingPlaylist()
   {
        m_targetingPlaylist = new List<AudioClip>();
        m_targetingPlaylist.Add(m_SoundManager.GetComponent<SoundLibrary>().GetMusicArray()[MusicDictionary[MusicLibrary.music_targeting1]]);
   }

   private void createActionPlaylist()
   {
        m_actionPlaylist = new List<AudioClip>();
        // The action rotation alternates MusicArray[4] and MusicArray[5], attack1 and attack2.
        m_actionPlaylist.Add(m_SoundManager.GetComponent<SoundLibrary>().GetMusicArray()[MusicDictionary[MusicLibrary.music_attack1]]);
        m_actionPlaylist.Add(m_SoundManager.GetComponent<SoundLibrary>().GetMusicArray()[MusicDictionary[MusicLibrary.music_attack2]]);
   }

   private void createAmbientPlaylist()
   {
        m_ambientPlaylist = new List<AudioClip>();
        m_ambientPlaylist.Add(m_SoundManager.GetComponent<SoundLibrary>().GetMusicArray()[MusicDictionary[MusicLibrary.amb_space]]);
   }

    #endregion

    /// <summary>
    /// Each music source starts at volume 0 with playOnAwake off, so nothing sounds until
    /// UsePlaylist sets a target and CheckSoundVolumes fades it up.
    /// </summary>
    private void createSoundObjects() {
        GameObject tempPlaylistObject = new GameObject();
       tempPlaylistObject.AddComponent<AudioSource>();
       tempPlaylistObject.name = "OverviewMusicPlaylist";
       tempPlaylistObject.transform.parent = m_SoundManager.transform;
        tempPlaylistObject.GetComponent<AudioSource>().volume = 0f;
       tempPlaylistObject.GetComponent<AudioSource>().playOnAwake = false;
       m_overviewMusic = tempPlaylistObject;

        tempPlaylistObject = new GameObject();
        tempPlaylistObject.AddComponent<AudioSource>();
        tempPlaylistObject.name = "TargetingMusicPlaylist";
        tempPlaylistObject.transform.parent = m_SoundManager.transform;
        tempPlaylistObject.GetComponent<AudioSource>().volume = 0f;
        tempPlaylistObject.GetComponent<AudioSource>().playOnAwake = false;
        m_targetingMusic = tempPlaylistObject;

        tempPlaylistObject = new GameObject();
        tempPlaylistObject.AddComponent<AudioSource>();
        tempPlaylistObject.name = "ActionviewMusicPlaylist";
        tempPlaylistObject.transform.parent = m_SoundManager.transform;
        tempPlaylistObject.GetComponent<AudioSource>().volume = 0f;
        tempPlaylistObject.GetComponent<AudioSource>().playOnAwake = false;
        m_actionMusic = tempPlaylistObject;

        tempPlaylistObject = new GameObject();
        tempPlaylistObject.AddComponent<AudioSource>();
        tempPlaylistObject.name = "AmbientMusicPlaylist";
        tempPlaylistObject.transform.parent = m_SoundManager.transform;
        tempPlaylistObject.GetComponent<AudioSource>().volume = 0f;
        tempPlaylistObject.GetComponent<AudioSource>().playOnAwake = false;
        m_ambientMusic = tempPlaylistObject;

        // With the default pool of 3 the effect sources are named soundEffect00 to soundEffect02;
        // they keep default settings, and PlaySoundEffect sets their volume on each use.
        for (int i = 0; i < this.m_maxEffects; i++) {
            GameObject soundEffect = new GameObject();
            soundEffect.AddComponent<AudioSource>();
            soundEffect.name = "soundEffect0"+i;
            soundEffect.transform.parent = m_SoundManager.transform;
            m_soundFXObjectList.Add(soundEffect);
        }
    }
}
