/*
 * Flies a super railgun shot and records its recent path as elapsed-time/position pairs, trimmed
 * to the configured split range. When it hits a planet carrying PlayerPlanetScript, it picks
 * random surface destinations on the hemisphere facing the shot, keeping them at least a minimum
 * distance apart. It resolves defence protection and falloff damage at each destination right
 * away, then packs them into a SubprojectileSplit. The split time is found by walking the recorded
 * path back from the newest point to the last point where the heading turns more than 15 degrees
 * away from the impact. Values must be loaded before flight, because the route's length limit and
 * the split count come from them.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

public class ProjectileSuperRailgunScript : BaseProjectile
{
    /// <summary>
    /// Recent flight path of the shot, used only to choose the split time when the shot hits.
    /// </summary>
    private ProjectileRoute m_route;

    private float m_maxSplitRange;
    private float m_minSplitDistance;
    private int m_splitAmount;

    private Log m_logger;

    public override void Awake()
    {
        base.Awake();

        // The route takes m_maxSplitRange as it is when Awake runs; GetProjectileValues later sets
        // the limit with SetMaxLength.
        m_route = new ProjectileRoute(m_maxSplitRange);
        m_logger = new Log("Super_railgun_projectile");
    }

    private void FixedUpdate()
    {
        // ProjectileUpdate is expected to call Move, which records the route.
        ProjectileUpdate(Time.deltaTime);
    }

    #region routing and movement

    public override void Move(float deltaTime)
    {
        base.Move(deltaTime);

        // The key is elapsed flight time; if a time is already in the route, SortedDictionary.Add
        // throws.
        m_route.AddPointToRoute(FlightDurationAtStart - FlightDuration, transform.position);
    }

    public override void ProjectileRouteReset(float _previousActionphaselenght)
    {
        // Lowering the start by the previous phase length lowers every elapsed-time key recorded
        // after the route is cleared by the same amount.
        FlightDurationAtStart = FlightDurationAtStart - _previousActionphaselenght;
        m_route.ClearRoute();
    }

    #endregion

    #region collision

    public override SubprojectileSplit ResolveCollision(Collider collider, out GameObject hitObject)
    {
        hitObject = null;

        // Stays null, meaning no split, unless the hit body carries PlayerPlanetScript.
        SubprojectileSplit subprojectileSplit = null;

        if (collider != null)
        {
            if (collider.gameObject.CompareTag("Planet") || collider.gameObject.CompareTag("Sun"))
            {
                hitObject = collider.gameObject;

                DeathExplosion = ExplosionType.PLANET;

                Vector3 projectilePosition = transform.position;

                PlayerPlanetScript planetScript = collider.gameObject.GetComponent<PlayerPlanetScript>();

                if (planetScript != null)
                {
                    DeathExplosion = ExplosionType.SPLIT;

                    Vector3 direction = Vector3.Normalize(projectilePosition - planetScript.transform.position);
                    // A plane through the planet centre facing the shot, splitting the planet into
                    // the hemisphere toward the shot and the one away from it.
                    Plane surface = new Plane(direction, planetScript.transform.position);

                    List<SubprojectileData> subprojectileData = new List<SubprojectileData>();
                    for (int i = 0; i < m_splitAmount; i++)
                    {
                        // Destinations lie on a sphere whose radius is the planet's x lossy scale.
                        float maxSplitDirection = collider.gameObject.transform.lossyScale.x;

                        bool hitItself = true;

                        int loopNumber = 0;
                        int maxLoopNumber = 100;

                        Vector3 direction1 = new Vector3();
                        Vector3 destination = new Vector3();
                        // Tries up to 100 random points; if every try lands too close to an
                        // earlier one, the last candidate is kept anyway.
                        while (hitItself && loopNumber < maxLoopNumber)
                        {
                            hitItself = false;
                            loopNumber++;

                            direction1 = (UnityEngine.Random.onUnitSphere * maxSplitDirection);
                            destination = planetScript.transform.position + direction1;

                            if (surface.SameSide(projectilePosition, destination) == false)
                            {
                                // A point on the far side is mirrored across the plane into the
                                // near hemisphere, since Reflect uses the plane normal as its
                                // normal.
                                direction1 = Vector3.Reflect(direction1, direction);
                                destination = planetScript.transform.position + direction1;
                            }

                            for (int j = 0; j < subprojectileData.Count; j++)
                            {
                                // Spacing is compared between offsets from the planet centre, not
                                // world positions.
                                float distance = Vector3.Distance(subprojectileData[j].DestinationRelativeToTarget, direction1);
                                if (distance < m_minSplitDistance)
                                {
                                    hitItself = true;
                                    break;
                                }
                            }
                        }

                        List<GameObject> buildingList = planetScript.GetBuildinglist();
                        List<BuildingDefenceSystemScript> defenceList = new List<BuildingDefenceSystemScript>();

                        foreach (GameObject building in buildingList)
                        {
                            BuildingDefenceSystemScript buildingDefenceSystemScript = building.GetComponent<BuildingDefenceSystemScript>();

                            if (buildingDefenceSystemScript != null)
                            {
                                defenceList.Add(buildingDefenceSystemScript);
                            }
                        }

                        // The defence list is rebuilt and re-sorted for each destination.
                        defenceList = arrangeDefenses(defenceList);

                        ExplosionType localDeathExplosion = ExplosionType.PLANET;

                        List<Identifier> defenceIdList = new List<Identifier>();

                        foreach (GameObject building in buildingList)
                        {
                            if (Vector3.Distance(destination, building.transform.position) < Radius)
                            {
                                bool protect = false;

                                foreach (BuildingDefenceSystemScript defence in defenceList)
                                {
                                    // A defence that already shielded a building at this
                                    // destination counts as protecting again without being asked.
                                    if (defenceIdList.Contains(defence.BuildingNetworkId) || defence.IsBuildingProtectedFromDamage(building, this, destination))
                                    {
                                        SendDefenceEvents(defence);

                                        protect = true;

                                        defenceIdList.Add(defence.BuildingNetworkId);
                                        // This destination's subprojectile will explode with the
                                        // protecting defence's effect instead of a planet
                                        // explosion.
                                        localDeathExplosion = defence.Explosion;

                                        break;
                                    }
                                }

                                if (protect == true)
                                {
                                    // This break leaves the building loop, so buildings later in
                                    // the list take no damage at this destination.
                                    break;
                                }

                                BaseBuilding baseBuilding = building.GetComponent<BaseBuilding>();

                                if (baseBuilding != null && protect == false )
                                {
                                    float distance = Vector3.Distance(destination, building.transform.position);
                                    float falloff = calculateDamageFalloff(Damage, distance, Radius);

                                    if (building.GetComponent<BuildingCityScript>() != null)
                                    {
                                        // Cities take falloff from DamageToPopulation instead of
                                        // Damage; the cast below truncates toward zero.
                                        falloff = calculateDamageFalloff(DamageToPopulation, distance, Radius);
                                    }

                                    hitBuilding(baseBuilding, (int)falloff);

                                    SendAttackEvents(baseBuilding, (int)falloff);
                                }
                                else if (baseBuilding == null)
                                {
                                    m_logger.BufferDebug("Game object inside a projectile blast radius was in a list of buildings but did not have a BaseBuilding or derived component attached.");
                                }
                            }
                        }

                        // Cleared so protection granted at one destination does not carry over to
                        // the next.
                        defenceIdList.Clear();

                        // Stores the offset from the planet centre, the chosen explosion, and the
                        // y component of the planet's rotation quaternion.
                        subprojectileData.Add(new SubprojectileData(direction1, localDeathExplosion, planetScript.transform.rotation.y));
                    }

                    List<Vector3> routePositions = m_route.GetRoutePositionsInOrder();

                    Vector3 splitPoint = Vector3.zero;

                    // Walks from the newest point backward. At each point, the heading from the
                    // previous point is compared with the direction to the impact; the first angle
                    // over 15 degrees picks that point. On a straight path the angle stays near 0
                    // and the oldest point is used.
                    for (int i = routePositions.Count - 1; i >= 0; --i)
                    {
                        Vector3 routePointCoordinates = routePositions[i];

                        if (i > 0)
                        {
                            Vector3 lastPointCoordinates = routePositions[i - 1];

                            Vector3 heading = routePointCoordinates - lastPointCoordinates;
                            Vector3 body_direction = projectilePosition - routePointCoordinates;

                            if (body_direction.magnitude > 0.0f && Vector3.Angle(heading, body_direction) > 15.00f)
                            {
                                splitPoint = routePointCoordinates;
                                break;
                            }
                        }
                        else
                        {
                            // Reaching the oldest point always picks it, so the loop ends with a
                            // point whenever the route is not empty.
                            splitPoint = routePointCoordinates;
                            break;
                        }
                    }

                    // An empty route leaves splitPoint at zero; GetTimeOfPosition then returns
                    // float.MaxValue unless a recorded position equals zero.
                    float splitTime = m_route.GetTimeOfPosition(splitPoint);

                    subprojectileSplit = new SubprojectileSplit(splitTime, subprojectileData, planetScript.PlanetNetworkID);
                }

                // The shot dies on any planet or sun hit, including one without
                // PlayerPlanetScript, which returns null.
                IsAlive = false;
            }
        }

        return subprojectileSplit;
    }

    #endregion

    public override void GetProjectileValues(PlayerData _projectileOwner)
    {
        ProjectileValueNode splitValues = _projectileOwner.GetPlayerDataHandler().GetProjectileValues("projectile_asteroid");

        setProjectileValues(splitValues);

        m_maxSplitRange = splitValues.Max_split_range;
        // Min and max split distances are compared, but only the minimum is stored; when it is
        // larger than the maximum, it is replaced by 1.0.
        if (splitValues.Min_split_distance > splitValues.Max_split_distance)
        {
            Debug.Log("Min_split_distance is higher than Max_split_distance. Setting m_minSplitDistance to 1.0f and m_maxSplitDistance to 2.0f.");

            m_minSplitDistance = 1.0f;
        }
        else
        {
            m_minSplitDistance = splitValues.Min_split_distance;
        }
        m_splitAmount = splitValues.Split_amount;

        // Applies the range limit to the route and trims it right away.
        m_route.SetMaxLength(m_maxSplitRange);
    }
    public override void PreReadProjectileValues(PlayerData _projectileOwner)
    {
        // Same loading as GetProjectileValues except that the route's length limit is not updated.
        ProjectileValueNode splitValues = _projectileOwner.GetPlayerDataHandler().GetProjectileValues("projectile_asteroid");

        setProjectileValues(splitValues);

        m_maxSplitRange = splitValues.Max_split_range;
        if (splitValues.Min_split_distance > splitValues.Max_split_distance)
        {
            Debug.Log("Min_split_distance is higher than Max_split_distance. Setting m_minSplitDistance to 1.0f and m_maxSplitDistance to 2.0f.");

            m_minSplitDistance = 1.0f;
        }
        else
        {
            m_minSplitDistance = splitValues.Min_split_distance;
        }
        m_splitAmount = splitValues.Split_amount;
    }

    /// <summary>
    /// Flight positions keyed by elapsed time; SortedDictionary keeps them ordered from oldest to
    /// newest.
    /// </summary>
    private class ProjectileRoute
    {
        private SortedDictionary<float, Vector3> m_route;

        private float m_maxLength;

        public ProjectileRoute(float maxLength)
        {
            m_maxLength = maxLength;

            m_route = new SortedDictionary<float, Vector3>();
        }

        public void SetMaxLength(float maxLength)
        {
            m_maxLength = maxLength;

            trimRouteToLength(m_maxLength);
        }

        private void trimRouteToLength(float length)
        {
            // Starts at 0, so keys at or below zero are never taken as newest; the newest position
            // then stays zero.
            float newest = 0.0f;
            float oldest = float.MaxValue;
            Vector3 newestPosition = Vector3.zero;
            Vector3 oldestPosition = Vector3.zero;

            foreach (KeyValuePair<float, Vector3> route in m_route)
            {
                if (route.Key > newest)
                {
                    newest = route.Key;
                    newestPosition = route.Value;
                }

                if (route.Key < oldest)
                {
                    oldest = route.Key;
                    oldestPosition = route.Value;
                }
            }

            float distBetween = Vector3.Distance(newestPosition, oldestPosition);

            // At most one oldest point is removed per call, so the route can stay longer than the
            // limit until later additions trim it further. An empty route measures 0 and is left
            // as is.
            if (distBetween > m_maxLength)
            {
                m_route.Remove(oldest);
            }
        }

        public void AddPointToRoute(float time, Vector3 position)
        {
            m_route.Add(time, position);

            trimRouteToLength(m_maxLength);
        }

        public void ClearRoute()
        {
            m_route.Clear();
        }

        public float GetTimeOfPosition(Vector3 position)
        {
            foreach (KeyValuePair<float, Vector3> route in m_route)
            {
                // Uses Unity's Vector3 equality, which also accepts nearly equal vectors;
                // float.MaxValue means no match.
                if (route.Value == position)
                {
                    return route.Key;
                }
            }

            return float.MaxValue;
        }

        public List<Vector3> GetRoutePositionsInOrder()
        {
            // A copy of the values in time order, oldest first.
            return new List<Vector3>(m_route.Values);
        }
    }
}
