/*
 * Keeps a copy of the solar system's planets that can be moved along their orbits without touching
 * the real objects, so the position of a point can be checked against them. MovePlanets advances
 * every copy by a time step, and repeated calls add up, so MovePlanetsToOriginalPosition must be
 * called before a new run. CheckCollisions and CheckIfTooFarAway test a point against the current
 * simulated positions and the system's outer limit.
 */
using System.Collections.Generic;
using UnityEngine;
using Interplanetary;

public class AIPlanet
{
    private GameObject m_planet;
    private Vector3 m_position;
    private Vector3 m_orbitingPoint;
    private float m_orbitingSpeed;
    private int m_netID;
    private int m_mass;
    private float m_collisionDistance;

    public AIPlanet(GameObject _planet)
    {
        m_planet = _planet;
        m_position = _planet.transform.position;
        m_orbitingPoint = _planet.GetComponent<CelestialBody>().OrbitingPoint;
        // The speed is signed by rotation direction, so a negative direction orbits the other way.
        m_orbitingSpeed = _planet.GetComponent<CelestialBody>().OrbitingSpeed * _planet.GetComponent<CelestialBody>().RotateDirection;

        m_mass = _planet.GetComponent<CelestialBody>().PlanetMass;
        // The collision radius is the x world scale plus 1, so a scale of 4 gives 5.
        m_collisionDistance = _planet.transform.lossyScale.x + 1;
    }
    public void MoveToOriginalPosition() { m_position = m_planet.transform.position; }
    public void Move(float _time)
    {
        Vector3 movePosition = m_position - m_orbitingPoint;
        // 0.0174532924 is π/180, so speed times time is taken in degrees and turned about the Y
        // axis around the orbit point.
        movePosition = movePosition.RotateY(0.0174532924f * m_orbitingSpeed * _time);
        m_position = m_orbitingPoint + movePosition;
    }
    public GameObject GetPlanetBody() { return m_planet; }
    public Vector3 GetPlanetPosition() { return m_position; }
    public int GetMass() { return m_mass; }

    public GameObject CheckCollision(Vector3 _position)
    {
        if (Vector3.Distance(m_position, _position) < m_collisionDistance) return m_planet;
        return null;
    }
}

public class AISolarSimulator
{
    private List<AIPlanet> m_SimulationPlanets;
    private Vector3 m_sun;
    private float m_outOfSolarSystem;

    public AISolarSimulator()
    {
        m_SimulationPlanets = new List<AIPlanet>();
        UpdateSolarSystem();
    }
    /// <summary>
    /// Rebuilds the copies from the current planet positions. The sun position comes from the body
    /// with SunScript and keeps its previous value, the zero vector at first, if no body has it.
    /// </summary>
    public void UpdateSolarSystem()
    {
        m_SimulationPlanets.Clear();
        List<GameObject> planets = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetPlanetList();
        for(int i = 0; i < planets.Count; i++)
        {
            m_SimulationPlanets.Add(new AIPlanet(planets[i]));
            if(planets[i].GetComponent<SunScript>() != null) m_sun = planets[i].transform.position;
        }
        // The limit is 1.2 times the asteroid belt radius, so a radius of 100 gives 120.
        m_outOfSolarSystem = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetAsteroidBeltRadius() * 1.2f;
    }

    public void MovePlanets(float _time) { for (int i = 0; i < m_SimulationPlanets.Count; i++) m_SimulationPlanets[i].Move(_time); }

    public void MovePlanetsToOriginalPosition() { for (int i = 0; i < m_SimulationPlanets.Count; i++) m_SimulationPlanets[i].MoveToOriginalPosition(); }

    /// <summary>
    /// Returns the first planet in list order whose collision radius contains the point, or null.
    /// </summary>
    public GameObject CheckCollisions(Vector3 _position)
    {
        for (int i = 0; i < m_SimulationPlanets.Count; i++)
        {
            GameObject planet = m_SimulationPlanets[i].CheckCollision(_position);
            if (planet != null) return planet;
        }
        return null;
    }
    public bool CheckIfTooFarAway(Vector3 _position)
    {
        if (Vector3.Distance(_position, m_sun) > m_outOfSolarSystem) return true;
        else return false;
    }

    public List<AIPlanet> GetPlanets() { return m_SimulationPlanets; }
}
