/*
 * Holds the settings for generating a solar system and an ordered list of planet type codes. The
 * constructor maps each participating player to a slot index. ReadRulesFromFile loads a one-column
 * table through FileReader and copies each named value into a property covering planet counts,
 * orbit and rotation speeds, distances, masses, scales, asteroid offsets, material pool and random
 * seed. The private setters mean these values change only through that load, so until it runs they
 * keep their defaults of 0, 0f or false. The type list is filled by the add methods and read back
 * by position, where the helper methods append 0 for a player planet, 1 for rocky and 2 for gas.
 */
using System.Linq;
using Interplanetary;
using System;
using System.Collections.Generic;
using UnityEngine;


public class SolarsystemGenerationRules
{
    /// <summary>
    /// Type codes in the order they were appended; getTypeListValue reads them back by that
    /// position.
    /// </summary>
    private List<int> planetTypeList;

    /// <summary>
    /// Keys are list positions rather than the ids themselves, so for [A, B, C] PlayerIDs becomes
    /// {0:A, 1:B, 2:C} and numOfPlayers is 3; repeated ids are stored without error because each
    /// gets its own key.
    /// </summary>
    public SolarsystemGenerationRules (List<Identifier> participatingPlayerIds)
    {
        planetTypeList = new List<int>();

        PlayerIDs = new Dictionary<int, Identifier>();
        for (int i=0; i<participatingPlayerIds.Count; i++) {
            PlayerIDs.Add(i, participatingPlayerIds[i]);
        }

        numOfPlayers = participatingPlayerIds.Count;
    }
	/// <summary>
	/// PlayerIDs is left null and numOfPlayers stays 0 here, so code that enumerates PlayerIDs
	/// needs the other constructor.
	/// </summary>
	public SolarsystemGenerationRules()
	{
		planetTypeList = new List<int>();
	}

    public Dictionary<int,Identifier> PlayerIDs { get; private set; }
    public int numOfPlayers { get; private set; }
    public int randomSeed { get; private set; }

    public int planetsBtwSunPlayer_min { get; private set; }
    public int planetsBtwSunPlayer_max { get; private set; }
    public int planetsAfterLastPlayer_min { get; private set; }
    public int planetsAfterLastPlayer_max { get; private set; }
    public int planetsBtwPlayers_min { get; private set; }
    public int planetsBtwPlayers_max { get; private set; }
    public int gasPlanetStart { get; private set; }

    public int orbitSpeed_min { get; private set; }
    public int orbitSpeed_max { get; private set; }
    public int playerOrbitSpeed_min { get; private set; }
    public int playerOrbitSpeed_max { get; private set; }
    public bool rotateDirection { get; private set; }
    public int rotateSpeed_min { get; private set; }
    public int rotateSpeed_max { get; private set; }
    public bool playerRotateDirection { get; private set; }
    public int playerRotateSpeed_min { get; private set; }
    public int playerRotateSpeed_max { get; private set; }
    public bool CounterwiseOrbit { get; private set; }
    public bool Playerplanet_opposite_orbit { get; private set; }

    public int planetsMinDistance { get; private set; }
    public int planetsMaxDistance { get; private set; }
    public int planetsMinDistanceSun { get; private set; }
    public int planetsMaxDistanceSun { get; private set; }

    public int playerPlanetMass_min { get; private set; }
    public int playerPlanetMass_max { get; private set; }
    public int rockPlanetMass_min { get; private set; }
    public int rockPlanetMass_max { get; private set; }
    public int gasPlanetMass_min { get; private set; }
    public int gasPlanetMass_max { get; private set; }
    public int sunMass_min { get; private set; }
    public int sunMass_max { get; private set; }

    public float gasPlanetScale_min { get; private set; }
    public float gasPlanetScale_max { get; private set; }
    public float rockPlanetScale_min { get; private set; }
    public float rockPlanetScale_max { get; private set; }
    public float playerPlanetScale_min { get; private set; }
    public float playerPlanetScale_max { get; private set; }
    public float sunScale_min { get; private set; }
    public float sunScale_max { get; private set; }

    public float asteroidOffSet_min { get; private set; }
    public float asteroidOffSet_max { get; private set; }

    public int materialPool { get; private set; }

    /// <summary>
    /// Reads only the first data column of the table, and then every rule property below is
    /// overwritten from it.
    /// </summary>
    public void ReadRulesFromFile(string filePath)
	{
        DataTable settings = FileReader.GetFirstDataColumnOfTable(filePath);
		setRulesFromTable(settings);
	}

    private void setRulesFromTable(DataTable settings)
    {
        planetsBtwSunPlayer_min = settings.GetIntValue("planets_between_sun_and_player_min");
        planetsBtwSunPlayer_max = settings.GetIntValue("planets_between_sun_and_player_max");
        planetsAfterLastPlayer_min = settings.GetIntValue("planets_after_last_player_min");
        planetsAfterLastPlayer_max = settings.GetIntValue("planets_after_last_player_max");
        planetsBtwPlayers_min = settings.GetIntValue("planets_between_players_min");
        planetsBtwPlayers_max = settings.GetIntValue("planets_between_players_max");
        // The key counts the planets that come before gas planets begin, which is why it is stored
        // as gasPlanetStart.
        gasPlanetStart = settings.GetIntValue("planets_between_sun_and_gas_planets");

        orbitSpeed_min = settings.GetIntValue("orbit_speed_min");
        orbitSpeed_max = settings.GetIntValue("orbit_speed_max");
        playerOrbitSpeed_min = settings.GetIntValue("player_orbit_speed_min");
        playerOrbitSpeed_max = settings.GetIntValue("player_orbit_speed_max");
        rotateDirection = settings.GetBooleanValue("rotate_direction");
        rotateSpeed_min = settings.GetIntValue("rotate_speed_min");
        rotateSpeed_max = settings.GetIntValue("rotate_speed_max");
        playerRotateDirection = settings.GetBooleanValue("player_rotate_direction");
        playerRotateSpeed_min = settings.GetIntValue("player_rotate_speed_min");
        playerRotateSpeed_max = settings.GetIntValue("player_rotate_speed_max");
        // The key is counterclockwise_orbit even though the property is named CounterwiseOrbit.
        CounterwiseOrbit = settings.GetBooleanValue("counterclockwise_orbit");
        Playerplanet_opposite_orbit = settings.GetBooleanValue("playerplanet_opposite_orbit");

        planetsMinDistance = settings.GetIntValue("planets_min_distance");
        planetsMaxDistance = settings.GetIntValue("planets_max_distance");
        planetsMinDistanceSun = settings.GetIntValue("planets_min_distance_sun");
        planetsMaxDistanceSun = settings.GetIntValue("planets_max_distance_sun");

        playerPlanetMass_min = settings.GetIntValue("player_planet_mass_min");
        playerPlanetMass_max = settings.GetIntValue("player_planet_mass_max");
        rockPlanetMass_min = settings.GetIntValue("rock_planet_mass_min");
        rockPlanetMass_max = settings.GetIntValue("rock_planet_mass_max");
        gasPlanetMass_min = settings.GetIntValue("gas_planet_mass_min");
        gasPlanetMass_max = settings.GetIntValue("gas_planet_mass_max");
        sunMass_min = settings.GetIntValue("sun_mass_min");
        sunMass_max = settings.GetIntValue("sun_mass_max");

        gasPlanetScale_min = settings.GetFloatValue("gas_planet_scale_min");
        gasPlanetScale_max = settings.GetFloatValue("gas_planet_scale_max");
        rockPlanetScale_min = settings.GetFloatValue("rock_planet_scale_min");
        rockPlanetScale_max = settings.GetFloatValue("rock_planet_scale_max");
        playerPlanetScale_min = settings.GetFloatValue("player_planet_scale_min");
        playerPlanetScale_max = settings.GetFloatValue("player_planet_scale_max");
        sunScale_min = settings.GetFloatValue("sun_scale_min");
        sunScale_max = settings.GetFloatValue("sun_scale_max");

        asteroidOffSet_min = settings.GetFloatValue("asteroid_offset_min");
        asteroidOffSet_max = settings.GetFloatValue("asteroid_offset_max");


        materialPool = settings.GetIntValue("material_pool");

        
        // The seed is read as a string first, so the literal "time" can be told apart from a
        // number.
        if (settings.GetStringValue("random_seed") == "time")
        {
            // Casting the long tick count to int is unchecked by default, so only the low 32 bits
            // are kept and the seed can be negative; each load at a different moment gives a
            // different seed.
            randomSeed = (int)DateTime.Now.Ticks;
        }
        else
        {
            // Any value other than "time" is read as an integer seed, which lets the same settings
            // reproduce the same system.
            randomSeed = settings.GetIntValue("random_seed");
        }
    }

    /// <summary>
    /// Accepts any int without checking, so codes other than the 0, 1 and 2 used by the helpers
    /// below can enter the list.
    /// </summary>
    public void addType(int type)
    {
        planetTypeList.Add(type);
    }

	public void addPlayerPlanet()
	{
	    planetTypeList.Add(0);
	}

	public void addRockyPlanet()
	{
		planetTypeList.Add(1);
	}

	public void addGasPlanet()
	{
		planetTypeList.Add(2);
	}

	/// <summary>
	/// Indexes at or past the end log a warning and return 1, the rocky code: with three entries,
	/// index 3 yields 1. A negative index is not caught and makes the List indexer throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public int getTypeListValue(int index)
	{
	    if (index >= planetTypeList.Count)
	    {
            Debug.LogWarning("Typelist index out of bounds. Returning 1.");
	        return 1;
	    }
		return planetTypeList[index];
	}

	/// <summary>
	/// Counts every appended entry, including any codes added through addType.
	/// </summary>
	public int getTypeListSize()
	{
		return planetTypeList.Count;
	}
}
