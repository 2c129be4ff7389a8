/*
 * Moves a super missile in three stages: free flight, a straight approach once the target is
 * within SeekingRange, and an orbit that follows a route over the target body down to the surface
 * target. Move drives live flight and plays a sound on lock-on. SimulateMovement does the same
 * movement and also lets intercepting defences on the target body try to stop the missile. Both
 * methods record the target's last position, and the orbit step uses that position and the last
 * recorded rotation to carry the route and the missile along with the moving, turning body. A
 * collision with the targeted body first starts the orbit; only a collision while orbiting deals
 * area damage and ends the missile.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

public class ProjectileSuperMissileScript : BaseProjectile
{
    /// <summary>
    /// Orbit height above the target surface, read from the value node's OrbitHeight.
    /// </summary>
    private float m_orbitingDistance;

    private Log m_logger;

    /// <summary>
    /// Set once the orbit route is built; it switches moveAfterLockOn from approaching to following
    /// the route.
    /// </summary>
    private bool m_orbiting;

    /// <summary>
    /// Defences that already tried and failed to intercept while the missile is in their range, so
    /// each defence gets one try per entry into its range.
    /// </summary>
    private List<Identifier> m_defenceBuildingIdsInRange;

    /// <summary>
    /// World-space route points, rewritten every orbit step to follow the target's translation and
    /// rotation.
    /// </summary>
    private List<Vector3> m_orbitingRoute;

    /// <summary>
    /// Index of the route point the missile is heading for; it moves past the end once the last
    /// point is reached.
    /// </summary>
    private int m_nextOrbitRoutePoint;

    private Vector3 m_previousTargetPosition;

    private Quaternion m_previousTargetRotation;

    /// <summary>
    /// Target position from the previous step, used to work out how far the body moved since then.
    /// </summary>
    private Vector3 m_previousSimulatedTargetPosition;

    public override void Awake()
    {
        base.Awake();

        m_logger = new Log("Super_missile_projectile");

        m_orbiting = false;

        m_defenceBuildingIdsInRange = new List<Identifier>();
    }

    private void FixedUpdate()
    {
        ProjectileUpdate(Time.deltaTime);
    }

    public override void Move(float deltaTime)
    {
        if (LockedOnTarget == false)
        {
            base.Move(deltaTime);

            // The lock check runs only while not yet locked, so a true result means the lock
            // happened on this step and the sound plays once.
            bool confirmed = handleLockingOnTarget();
            if (confirmed == true)
            {
                SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.target_confirm, gameObject);
            }
        }
        else
        {
            moveAfterLockOn(deltaTime);
        }

        if (TargetedObject != null)
        {
            // Recorded after moving, so the next step measures the target's movement from this
            // point.
            m_previousSimulatedTargetPosition = TargetedObject.transform.position;
        }
    }

    public override void SimulateMovement(float deltaTime)
    {
        if (LockedOnTarget == false)
        {
            // Same movement as Move but without the lock-on sound, plus the defence checks below.
            base.Move(deltaTime);

            handleLockingOnTarget();
        }
        else
        {
            moveAfterLockOn(deltaTime);
        }

        if (TargetedObject != null)
        {
            CelestialBody celestialBody = TargetedObject.GetComponent<CelestialBody>();

            if (celestialBody != null)
            {
                List<GameObject> buildingList = celestialBody.GetBuildinglist();

                foreach (GameObject building in buildingList)
                {
                    BuildingDefenceSystemScript buildingDefenceSystemScript = building.GetComponent<BuildingDefenceSystemScript>();

                    if (buildingDefenceSystemScript != null)
                    {
                        // A defence gets an intercept attempt only if its type is in
                        // InterceptingDefences, it has not already tried during this stay in
                        // range, and the missile is inside its range radius.
                        if (InterceptingDefences.Contains(buildingDefenceSystemScript.BuildingType) &&
                            m_defenceBuildingIdsInRange.Contains(buildingDefenceSystemScript.BuildingNetworkId) == false &&
                            Vector3.Distance(gameObject.transform.position, buildingDefenceSystemScript.gameObject.transform.position) <= buildingDefenceSystemScript.Building_range_radius)
                        {
                            // A successful intercept kills the missile with that defence's
                            // explosion and stops checking the remaining buildings.
                            if (buildingDefenceSystemScript.ProjectileIntercepted())
                            {
                                IsAlive = false;
                                DeathExplosion = buildingDefenceSystemScript.Explosion;

                                SendDefenceEvents(buildingDefenceSystemScript);

                                break;
                            }
                            else
                            {
                                // A failed attempt is remembered, so the same defence does not try
                                // again on every step.
                                m_defenceBuildingIdsInRange.Add(buildingDefenceSystemScript.BuildingNetworkId);
                            }
                        }
                        else if (Vector3.Distance(gameObject.transform.position, buildingDefenceSystemScript.gameObject.transform.position) > buildingDefenceSystemScript.Building_range_radius)
                        {
                            // Leaving the range forgets the defence, so it may try again if the
                            // missile comes back in.
                            m_defenceBuildingIdsInRange.Remove(buildingDefenceSystemScript.BuildingNetworkId);
                        }
                    }
                }
            }

            m_previousSimulatedTargetPosition = TargetedObject.transform.position;
            // The orbit step measures rotation against this value, so it must be set before
            // orbiting begins.
            m_previousTargetRotation = TargetedObject.gameObject.transform.rotation;
        }
    }

    private void moveAfterLockOn(float deltaTime)
    {
        // Used as a speed scale: while approaching, the missile covers 600 units per second of
        // deltaTime.
        float orbitingDistance = 600;

        if (LockedOnTarget == true && m_orbiting == false)
        {
            Vector3 translationGoal = Vector3.Normalize(TargetedObject.transform.position - gameObject.transform.position) * deltaTime * orbitingDistance;
            gameObject.transform.position += translationGoal;

            CelestialBody planetScript = TargetedObject.GetComponent<CelestialBody>();
            if (planetScript != null)
            {
                // Entering the orbit height above the surface starts the orbit here; a collision
                // can also start it.
                if (planetScript.DistanceFromSurface(gameObject.transform.position) <= m_orbitingDistance)
                {
                    StartOrbitingTarget();
                }
            }

            // Physics turns on only after more than 0.5 of flight time has passed since launch.
            if (FlightDurationAtStart - FlightDuration > 0.5f)
            {
                setPhysics(true);
            }
        }
        else
        {
            setPhysics(true);

            Vector3 targetTranslation = TargetedObject.transform.position - m_previousSimulatedTargetPosition;
            // Rotation of the target since the last step, for example a body that turned 2 degrees
            // about its axis gives a 2 degree rotation.
            Quaternion targetRotation = Quaternion.Inverse(m_previousTargetRotation) * TargetedObject.transform.rotation;
            Vector3 newRouteGoal = Vector3.zero;

            // Each route point is rotated about the target centre by that rotation and then
            // shifted by the target's movement, so the route stays fixed relative to the surface.
            for (int i = 0; i < m_orbitingRoute.Count; ++i)
            {
                newRouteGoal = m_orbitingRoute[i] - TargetedObject.transform.position;
                newRouteGoal = targetRotation * newRouteGoal;
                newRouteGoal += TargetedObject.transform.position;
                m_orbitingRoute[i] = newRouteGoal;

                m_orbitingRoute[i] += targetTranslation;
            }

            // The missile is carried along in the same way, so its place relative to the route
            // does not change.
            newRouteGoal = base.transform.position - TargetedObject.transform.position;
            newRouteGoal = (targetRotation * newRouteGoal) + TargetedObject.transform.position;
            base.transform.position = newRouteGoal;
            base.transform.position += targetTranslation;

            // Draws the route in the editor's scene view only.
            for (int i = 0; i < m_orbitingRoute.Count; ++i)
            {
                if (i + 1 < m_orbitingRoute.Count)
                {
                    Debug.DrawLine(m_orbitingRoute[i], m_orbitingRoute[i + 1], Color.green);
                }
            }

            if (m_nextOrbitRoutePoint < m_orbitingRoute.Count)
            {
                Vector3 direction = m_orbitingRoute[m_nextOrbitRoutePoint] - gameObject.transform.position;
                // This step is not scaled by deltaTime; it is sized by orbitingDistance times
                // m_speed.
                Vector3 translationGoal = Vector3.Normalize(direction) * orbitingDistance * m_speed;

                // If the step would reach or pass the waypoint, the missile stops exactly on it
                // and aims for the next one, so it never overshoots a point.
                if (translationGoal.magnitude >= direction.magnitude)
                {
                    translationGoal = direction;
                    ++m_nextOrbitRoutePoint;
                }

                gameObject.transform.position += translationGoal;
            }

            m_previousTargetRotation = TargetedObject.transform.rotation;
        }
    }

    private bool handleLockingOnTarget()
    {
        // Once set, LockedOnTarget is never cleared here, so the returned value stays true.
        if (TargetedObject != null && Vector3.Distance(gameObject.transform.position, TargetedObject.transform.position) <= SeekingRange)
        {
            LockedOnTarget = true;
        }

        return LockedOnTarget;
    }

    #region collision

    public override SubprojectileSplit ResolveCollision(Collider collider, out GameObject hitPlanet)
    {
        hitPlanet = null;

        if (collider != null && IsAlive == true)
        {
            if (LockedOnTarget == true)
            {
                // While locked, only planets and suns matter, and only the body whose network ID
                // matches the surface target gets the orbit or the damage.
                if (collider.gameObject.CompareTag("Planet") || collider.gameObject.CompareTag("Sun"))
                {
                    DeathExplosion = ExplosionType.PLANET;

                    hitPlanet = collider.gameObject;

                    CelestialBody hitPlanetScript = collider.gameObject.GetComponent<CelestialBody>();

                    if (hitPlanetScript != null && hitPlanetScript.PlanetNetworkID == SurfaceTarget.TargetedPlanetID)
                    {
                        if (m_orbiting == false)
                        {
                            Vector3 direction = Vector3.Normalize(gameObject.transform.position - TargetedObject.transform.position);
                            float distance = hitPlanetScript.DistanceFromSurface(gameObject.transform.position);
                            // Moves the missile along the line from the target centre to the orbit
                            // height: at a height of 5 with an orbit height of 20 it moves out by
                            // 15. If it is above the orbit height the value is negative and it
                            // moves inward.
                            float translationscalar = m_orbitingDistance - distance;
                            gameObject.transform.position += translationscalar * direction;

                            StartOrbitingTarget();
                        }
                        else
                        {
                            // Damage here comes only while orbiting; defences act on this missile
                            // through the intercept check in SimulateMovement, not here.
                            List<GameObject> buildingList = hitPlanetScript.GetBuildinglist();

                            Vector3 affectedAreaCenter = SurfaceTarget.GetTargetPositionAdjustedForRotation(hitPlanetScript.gameObject);

                            foreach (GameObject building in buildingList)
                            {
                                if (Vector3.Distance(affectedAreaCenter, building.transform.position) < Radius)
                                {
                                    BaseBuilding baseBuilding = building.GetComponent<BaseBuilding>();

                                    if (baseBuilding != null)
                                    {
                                        float distance = Vector3.Distance(affectedAreaCenter, building.transform.position);
                                        float falloff = calculateDamageFalloff(Damage, distance, Radius);

                                        if (building.GetComponent<BuildingCityScript>() != null)
                                        {
                                            // Cities take falloff from DamageToPopulation instead
                                            // of Damage, and the cast below truncates toward zero.
                                            falloff = calculateDamageFalloff(DamageToPopulation, distance, Radius);
                                        }

                                        hitBuilding(baseBuilding, (int)falloff);

                                        SendAttackEvents(baseBuilding, (int)falloff);
                                    }
                                    else if (baseBuilding == null)
                                    {
                                        m_logger.BufferDebug("Game object inside missile blast radius was in a list of buildings but did not have a BaseBuilding or derived component attached.");
                                    }
                                }
                            }

                            IsAlive = false;
                            // The missile dies at the surface target, so its explosion appears
                            // there.
                            gameObject.transform.position = affectedAreaCenter;
                        }
                    }
                }
            }
            else if (collider.gameObject.CompareTag("Planet") || collider.gameObject.CompareTag("Sun"))
            {
                // Before lock-on, touching any planet or sun simply destroys the missile with a
                // planet explosion.
                IsAlive = false;

                hitPlanet = collider.gameObject;

                DeathExplosion = ExplosionType.PLANET;
            }
        }

        // Every path returns the same empty split: no subprojectiles.
        return new SubprojectileSplit(float.MinValue, new List<SubprojectileData>(), new Identifier("NONE"));
    }

    #endregion

    public override void GetProjectileValues(PlayerData _projectileOwner)
    {
        // Base projectile values and the orbit height come from this value node.
        ProjectileValueNode range = _projectileOwner.GetPlayerDataHandler().GetProjectileValues("projectile_goo");

        setProjectileValues(range);

        m_orbitingDistance = range.OrbitHeight;
    }

    public override void PreReadProjectileValues(PlayerData _projectileOwner)
    {
        GetProjectileValues(_projectileOwner);
    }

    private void StartOrbitingTarget()
    {
        m_orbiting = true;

        m_orbitingRoute = buildRouteToTargetPoint();

        // Starts at index 1, so the first route entry is skipped.
        m_nextOrbitRoutePoint = 1;
    }

    /// <summary>
    /// Returns an empty list if the target has no CelestialBody; the orbit step then has no
    /// waypoint to move toward.
    /// </summary>
    private List<Vector3> buildRouteToTargetPoint()
    {
        List<Vector3> return_value = new List<Vector3>();

        CelestialBody CelestialBody = TargetedObject.GetComponent<CelestialBody>();

        if (CelestialBody != null)
        {
            return_value = CelestialBody.GenerateRouteBetweenPoints(gameObject.transform.position, SurfaceTarget.GetTargetPositionAdjustedForRotation(TargetedObject), m_orbitingDistance);
        }

        return return_value;
    }
}
