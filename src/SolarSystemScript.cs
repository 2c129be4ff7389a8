/*
 * Seeds Unity's random generator from the rules and builds the system in one pass: it fills the
 * rules' planet type list when it is empty, places the sun and then each body further out, and
 * puts all of them in m_planets, where each body's index is also its planet id. The later methods
 * all loop over m_planets or use m_sun, so GenerateSolarsystem must run before them. Each random
 * value is drawn in a fixed order after the seed, so adding, removing or moving a Random call
 * changes the generated system.
 */
using System.Collections.Generic;
using UnityEngine;
using Interplanetary;
using Random = UnityEngine.Random;

/// <summary>
/// Generates the solar system from the generation rules, keeps the list of its bodies (the sun
/// first), creates buildings from the building templates and updates the bodies every frame.
/// </summary>
public class SolarSystemScript : MonoBehaviour
{
    public GameObject SunPrefab;
    public GameObject RockyPlanetPrefab;
    public GameObject GasPlanetPrefab;
    public GameObject PlayerPlanetPrefab;
    public GameObject AsteroidPrefab;
    /// <summary>
    /// Only used when AsteroidPrefab is set; every asteroid lies exactly on the belt radius.
    /// </summary>
    public int AsteroidAmount = 100;

    /// <summary>
    /// One template per building type, found by its BaseBuilding.BuildingType. Includes the city,
    /// the under construction wrapper and the ruins.
    /// </summary>
    public GameObject[] BuildingPrefabs;

    public Material OrbitColorMaterial;
    public Color OrbitColorNeutralPlanet = Color.gray;
    /// <summary>
    /// Orbit colour of each player's home planet, in player order. The HUD uses it as the player colour.
    /// </summary>
    public Color[] PlayerOrbitColors;

    public bool EnableIntelSystem = true;
    public bool EnableBuildingRuins = true;

    /// <summary>
    /// The sun is at index 0 and each later body's id is its index here, because the id is taken
    /// from Count just before createBody adds the body.
    /// </summary>
    private List<GameObject> m_planets = new List<GameObject>();
    private GameObject m_sun;
    /// <summary>
    /// Stays 0 until GenerateSolarsystem has run.
    /// </summary>
    private float m_asteroidBeltRadius;

    /// <summary>
    /// Bodies are made outward from the sun in the order of the rules' planet type list; with the
    /// same rules and seed every machine gets the same system and the same planet ids.
    /// </summary>
    public void GenerateSolarsystem(SolarsystemGenerationRules rules)
    {
        // Has to come before buildPlanetTypeList, whose random draws decide how many bodies there
        // are and of which type.
        Random.seed = rules.randomSeed;
        m_planets.Clear();

        // The list is stored in the rules object, so rules that already hold a list keep it, and a
        // second call with the same rules reuses it instead of drawing a new one.
        if (rules.getTypeListSize() == 0)
        {
            buildPlanetTypeList(rules);
        }

        m_sun = (GameObject)Instantiate(SunPrefab, transform.position, Quaternion.identity);
        m_sun.name = "Sun";
        float sunScale = Random.Range(rules.sunScale_min, rules.sunScale_max);
        m_sun.transform.localScale = new Vector3(sunScale, sunScale, sunScale);
        m_sun.transform.parent = transform;
        SunScript sun = m_sun.GetComponent<SunScript>();
        sun.OrbitingPoint = m_sun.transform.position;
        sun.SetPlanetMass(rules.sunMass_min, rules.sunMass_max);
        // Id 0 matches the sun's index 0 in m_planets.
        sun.InitCelestialBody(new Identifier(0));
        m_planets.Add(m_sun);

        // Player planets reverse the shared direction when Playerplanet_opposite_orbit is set:
        // with CounterwiseOrbit also set, the other bodies get -1 and the player planets +1.
        int orbitDirection = rules.CounterwiseOrbit ? -1 : 1;
        int playerOrbitDirection = rules.Playerplanet_opposite_orbit ? -orbitDirection : orbitDirection;
        // Here a true flag gives +1, the opposite of the orbit flag above.
        int rotateDirection = rules.rotateDirection ? 1 : -1;
        int playerRotateDirection = rules.playerRotateDirection ? 1 : -1;

        // Sums the gaps from the sun outward: a first distance of 100 and then gaps of 30 and 40
        // give orbits at 100, 130 and 170. After the loop it holds the last orbit, which the belt
        // is placed beyond; with an empty type list it stays 0.
        float orbitDistance = 0.0f;
        int playerIndex = 0;
        for (int i = 0; i < rules.getTypeListSize(); i++)
        {
            if (i == 0)
            {
                orbitDistance = Random.Range((float)rules.planetsMinDistanceSun, (float)rules.planetsMaxDistanceSun);
            }
            else
            {
                orbitDistance += Random.Range((float)rules.planetsMinDistance, (float)rules.planetsMaxDistance);
            }
            Identifier planetId = new Identifier(m_planets.Count);

            CelestialBody body;
            // Type code 0 is a player planet. Player planets are numbered by player, from 1; other
            // bodies are named by their index in the type list.
            if (rules.getTypeListValue(i) == 0)
            {
                body = createBody(PlayerPlanetPrefab, "PlayerPlanet " + (playerIndex + 1), orbitDistance,
                                  rules.playerPlanetScale_min, rules.playerPlanetScale_max,
                                  rules.playerPlanetMass_min, rules.playerPlanetMass_max,
                                  playerOrbitDirection * Random.Range((float)rules.playerOrbitSpeed_min, (float)rules.playerOrbitSpeed_max),
                                  playerRotateDirection * Random.Range((float)rules.playerRotateSpeed_min, (float)rules.playerRotateSpeed_max),
                                  rules.materialPool);
                PlayerPlanetScript playerPlanet = body.GetComponent<PlayerPlanetScript>();
                // Player planets take ids from rules.PlayerIDs in the order they are placed, so
                // the rules need at least as many ids as the list has player planets.
                playerPlanet.HomeOwnerNetworkID = rules.PlayerIDs[playerIndex];
                playerPlanet.InitPlayerCelestialBody(planetId);
                // The colours repeat: with three colours, the fourth player gets the first one.
                playerPlanet.SetOrbitColor(PlayerOrbitColors[playerIndex % PlayerOrbitColors.Length]);
                playerIndex++;
            }
            else if (rules.getTypeListValue(i) == 2)
            {
                body = createBody(GasPlanetPrefab, "GasPlanet " + i, orbitDistance,
                                  rules.gasPlanetScale_min, rules.gasPlanetScale_max,
                                  rules.gasPlanetMass_min, rules.gasPlanetMass_max,
                                  orbitDirection * Random.Range((float)rules.orbitSpeed_min, (float)rules.orbitSpeed_max),
                                  rotateDirection * Random.Range((float)rules.rotateSpeed_min, (float)rules.rotateSpeed_max),
                                  rules.materialPool);
                body.GetComponent<GasPlanetScript>().InitGasPlanet(planetId);
            }
            else
            {
                body = createBody(RockyPlanetPrefab, "RockyPlanet " + i, orbitDistance,
                                  rules.rockPlanetScale_min, rules.rockPlanetScale_max,
                                  rules.rockPlanetMass_min, rules.rockPlanetMass_max,
                                  orbitDirection * Random.Range((float)rules.orbitSpeed_min, (float)rules.orbitSpeed_max),
                                  rotateDirection * Random.Range((float)rules.rotateSpeed_min, (float)rules.rotateSpeed_max),
                                  rules.materialPool);
                body.GetComponent<RockyPlanetScript>().InitRockyPlanet(planetId);
            }
            body.CreatePlanetOrbit();
        }

        // The asteroid belt lies outside the last planet and marks the edge of the system.
        m_asteroidBeltRadius = orbitDistance + Random.Range(rules.asteroidOffSet_min, rules.asteroidOffSet_max);
        if (AsteroidPrefab != null)
        {
            for (int i = 0; i < AsteroidAmount; i++)
            {
                // Rotating the +Z offset by a random yaw puts the asteroid at a random angle on a
                // circle in the XZ plane around the sun.
                Vector3 beltPoint = Quaternion.Euler(0.0f, Random.Range(0.0f, 360.0f), 0.0f) * new Vector3(0.0f, 0.0f, m_asteroidBeltRadius);
                GameObject asteroid = (GameObject)Instantiate(AsteroidPrefab, m_sun.transform.position + beltPoint, Quaternion.identity);
                asteroid.transform.parent = transform;
            }
        }
    }

    /// <summary>
    /// Type codes: 0 player planet, 1 rocky, 2 gas. Planets past the first
    /// planets_between_sun_and_gas_planets orbits are gas planets.
    /// </summary>
    private void buildPlanetTypeList(SolarsystemGenerationRules rules)
    {
        // Unity's integer Random.Range excludes its upper bound, so the +1 lets the max value
        // itself be drawn.
        int planetsBeforePlayers = Random.Range(rules.planetsBtwSunPlayer_min, rules.planetsBtwSunPlayer_max + 1);
        addOtherPlanets(rules, planetsBeforePlayers);

        for (int k = 0; k < rules.numOfPlayers; k++)
        {
            rules.addPlayerPlanet();
            // Gaps are only added between players; the planets after the last player come from the
            // separate range below.
            if (k < rules.numOfPlayers - 1)
            {
                addOtherPlanets(rules, Random.Range(rules.planetsBtwPlayers_min, rules.planetsBtwPlayers_max + 1));
            }
        }

        addOtherPlanets(rules, Random.Range(rules.planetsAfterLastPlayer_min, rules.planetsAfterLastPlayer_max + 1));
    }

    private void addOtherPlanets(SolarsystemGenerationRules rules, int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            // Compares with the current list size, player planets included: with gasPlanetStart 5,
            // the bodies placed at indices 0 to 4 are rocky, and from index 5 on every non-player
            // body is a gas planet.
            if (rules.getTypeListSize() >= rules.gasPlanetStart)
            {
                rules.addGasPlanet();
            }
            else
            {
                rules.addRockyPlanet();
            }
        }
    }

    /// <summary>
    /// Places a body on its orbit, scaled, before the body's own init (which sizes its colliders
    /// from the scale).
    /// </summary>
    private CelestialBody createBody(GameObject prefab, string bodyName, float orbitDistance, float scaleMin, float scaleMax,
                                     int massMin, int massMax, float orbitSpeed, float rotatingSpeed, int materialPool)
    {
        // Every body starts on the sun's +Z axis; SetStartingPosition then gets a random integer
        // angle from 0 to 359.
        GameObject planet = (GameObject)Instantiate(prefab, m_sun.transform.position + new Vector3(0.0f, 0.0f, orbitDistance), Quaternion.identity);
        planet.name = bodyName;
        float scale = Random.Range(scaleMin, scaleMax);
        planet.transform.localScale = new Vector3(scale, scale, scale);
        planet.transform.parent = transform;

        CelestialBody body = planet.GetComponent<CelestialBody>();
        body.OrbitingPoint = m_sun.transform.position;
        body.OrbitDistance = orbitDistance;
        body.OrbitingSpeed = orbitSpeed;
        body.PlanetRotatingSpeed = rotatingSpeed;
        body.SetPlanetMass(massMin, massMax);
        body.SetTotalPlanetMateria(materialPool);
        body.SetStartingPosition(Random.Range(0, 360));

        // The caller must compute the body's id before this Add, since the id is the list count at
        // that moment.
        m_planets.Add(planet);
        return body;
    }

    /// <summary>
    /// Cities and ruins are returned as themselves; every other type comes wrapped in an under
    /// construction building that becomes the real one when construction ends.
    /// </summary>
    public GameObject CreateBuilding(BuildingType buildingType, PlayerData owner)
    {
        GameObject buildingPrefab = getBuildingPrefab(buildingType);

        if (buildingType == BuildingType.CITY || buildingType == BuildingType.RUINS)
        {
            GameObject building = (GameObject)Instantiate(buildingPrefab);
            building.GetComponent<BaseBuilding>().InitBuilding(owner);
            return building;
        }

        // The wrapper receives the real template, not an instance of it.
        GameObject underConstruction = (GameObject)Instantiate(getBuildingPrefab(BuildingType.UNDER_CONSTRUCTION));
        underConstruction.GetComponent<BuildingUnderConstScript>().InitProtoBuilding(owner, buildingPrefab);
        return underConstruction;
    }

    private GameObject getBuildingPrefab(BuildingType buildingType)
    {
        // The first template of a type is returned; further templates of the same type are never
        // picked. An unknown type logs an error and gives null.
        for (int i = 0; i < BuildingPrefabs.Length; i++)
        {
            if (BuildingPrefabs[i].GetComponent<BaseBuilding>().BuildingType == buildingType)
            {
                return BuildingPrefabs[i];
            }
        }
        Debug.LogError("No building prefab of type " + buildingType + " in the solar system.");
        return null;
    }

    public void SolarsystemUpdate()
    {
        for (int i = 0; i < m_planets.Count; i++)
        {
            m_planets[i].GetComponent<CelestialBody>().UpdateCelestialBody();
        }
    }

    public void TogglePlanetsMoving(bool isMoving)
    {
        for (int i = 0; i < m_planets.Count; i++)
        {
            m_planets[i].GetComponent<CelestialBody>().SetCelestialBodyMoving(isMoving);
        }
    }

    public void TogglePlanetOrbitsVisible(bool isVisible)
    {
        for (int i = 0; i < m_planets.Count; i++)
        {
            m_planets[i].GetComponent<CelestialBody>().ShowPlanetOrbit(isVisible);
        }
    }

    /// <summary>
    /// Ends the turn on every planet the player owns, home planet and colonies.
    /// </summary>
    public void ProcessEndOfTurn(Identifier playerId)
    {
        for (int i = 0; i < m_planets.Count; i++)
        {
            CelestialBody body = m_planets[i].GetComponent<CelestialBody>();
            // Bodies without an owner are skipped; ownership is matched by the owner's network id.
            if (body.GetSetPlanetOwner != null && body.GetSetPlanetOwner.PlayerNetworkID == playerId)
            {
                body.ProcessEndOfturn();
            }
        }
    }

    public List<GameObject> GetPlanetList()
    {
        // Returns the list itself, so a caller that changes it changes the list these methods loop
        // over.
        return m_planets;
    }

    public GameObject GetPlanet(Identifier planetId)
    {
        // Linear search; List.Find gives null when no body has that id.
        return m_planets.Find(delegate(GameObject _planet)
        {
            return _planet.GetComponent<CelestialBody>().PlanetNetworkID == planetId;
        });
    }

    public GameObject GetSun()
    {
        return m_sun;
    }

    public float GetAsteroidBeltRadius()
    {
        return m_asteroidBeltRadius;
    }

    public int GetSolarsystemSize()
    {
        // Drops the fraction, so a radius of 412.8 gives 412.
        return (int)m_asteroidBeltRadius;
    }

    /// <summary>
    /// The planet whose orbit lies nearest the given distance from the sun, or null when no orbit
    /// is within range.
    /// </summary>
    public GameObject GetClosestPlanetInRange(float distanceFromSun, float range)
    {
        GameObject closestPlanet = null;
        // Starting at range means a planet counts only when its difference is strictly below
        // range; on a tie the earlier planet in the list is kept.
        float closestDifference = range;
        for (int i = 0; i < m_planets.Count; i++)
        {
            if (m_planets[i] != m_sun)
            {
                // Uses the planet's current distance from the sun: asking for 120 with range 15, a
                // planet at 130 differs by 10 and is picked unless another planet differs by less.
                float difference = Mathf.Abs(Vector3.Distance(m_planets[i].transform.position, m_sun.transform.position) - distanceFromSun);
                if (difference < closestDifference)
                {
                    closestPlanet = m_planets[i];
                    closestDifference = difference;
                }
            }
        }
        return closestPlanet;
    }
}
