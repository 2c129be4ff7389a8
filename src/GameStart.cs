using System;
using Interplanetary;
using UnityEngine;

/// <summary>
/// Main game loop
/// </summary>
public class GameStart : MonoBehaviour
{
    public GameObject SolarSystem;
    public GameObject InputManager;
    public GameObject SoundLibrary;
    public GameObject SkySphere;
    public GameObject StarSphere;

    /// <summary>
    /// For debugging in editor.
    /// </summary>
    public bool MuteMusic;

    private Log m_logger;

    private void Start()
    {
        // Init some required static classes to make sure that we have everything in place.
        m_logger = new Log("game_start");
        try
        {
            // MeshGenerator must be initialized before anything builds a pipe mesh, since its
            // shared temporary transform and 2*pi constant are set only there.
            MeshGenerator.InitMeshGenerator();

            // Destroy background.
            var oldBackground = GameObject.FindGameObjectWithTag("MenuBackgroundPrefab");
            Destroy(oldBackground);

            // Create solar system scaffolding.
            SolarSystem = (GameObject)Instantiate(SolarSystem);

            // Create input manager.
            InputManager = (GameObject)Instantiate(InputManager);

            // Init sound manager, which stays alive until the end of the game.
            SoundLibrary = (GameObject)Instantiate(SoundLibrary);
            // The library object is passed by reference, so the sound manager receives the same
            // instantiated copy that this component holds.
            SoundManager.GetCurrentSoundManager().InitSoundManager(ref SoundLibrary);

            // MUTE FOR DEBUGGING
            if (MuteMusic)
            {
                SoundManager.GetCurrentSoundManager().ChangeMusicVolume(0);
                SoundManager.GetCurrentSoundManager().ChangeSFXVolume(0);
            }

            // Start up the game manager.
            GameManager.GetCurrentGameManager.InitGameManager(ref SolarSystem, ref InputManager);

            // Read input configuration, which tells us which keys are used for moving and so on.
            Interplanetary.InputManager.ReadInputConfigurationFromFile(FilePaths.GetPathToDataFile("input_config.txt"));

            // Create background star sphere.
            SkySphere = (GameObject)Instantiate(SkySphere);
        }
        catch (Exception e)
        {
            // Startup errors are logged and flushed at once instead of rethrown, so the scene
            // keeps running in a partly set up state.
            m_logger.BufferFatal("Unhandled exception occurred when starting the game.", e);
            Log.WriteBudfferedMessagesToFile();
        }
    }

    private void Update()
    {
        try
        {
            // Every game update passes through this single call, so one exception skips the rest
            // of that frame's logic but not the next frame.
            GameManager.GetCurrentGameManager.GameManagerUpdate(Time.deltaTime);
        }
        catch (Exception e)
        {
            m_logger.BufferFatal("Unhandled exception occurred during update.", e);
            Log.WriteBudfferedMessagesToFile();
        }
        finally
        {
            // Buffers are cleared even when the update throws, so stale per-frame data never
            // carries into the next frame.
            GameManager.GetCurrentGameManager.ClearBuffers();
        }
    }

    private void OnDisable()
    {
        // The static managers are cleared when this component is disabled, so a reloaded scene
        // starts from fresh instances.
        GameManager.ClearGameManager();
        GUI_Manager.ClearGUIManager();
    }
}
