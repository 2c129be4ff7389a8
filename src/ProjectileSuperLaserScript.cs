/*
 * Runs a super-weapon laser shot that does not fly to its target. While a surface target is set,
 * each physics step pins the shot to that point on the targeted body and turns physics on, so a
 * collision with the body follows. The collision pass acts only on the body the shot was aimed at.
 * It applies falloff damage to buildings inside Radius unless a defence on that body shields them,
 * then marks the shot dead at the impact point. When the shot explodes, a fading beam mesh is
 * drawn from the firing building's targeting position to the explosion. With no surface target,
 * the first step kills the shot and moves it far away along its velocity.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

public class ProjectileSuperLaserScript : BaseProjectile
{
    /// <summary>
    /// Prefab instantiated for each beam; the generated beam mesh, a renderer and a Fading
    /// component are attached to the copy.
    /// </summary>
    public GameObject Particles;
    public Material LaserMaterial;
    public bool RendererEnabled;
    /// <summary>
    /// Passed to Fading.SetFadeSpeed on the beam object; the three fields below shape the beam
    /// mesh.
    /// </summary>
    public float LaserFadeSpeed = 0.8f;
    public float BeamThickness = 0.5f;
    public int NumberOfEdges = 3;
    /// <summary>
    /// Spacing in world units between the beam's intermediate vertices; the beam length is divided
    /// by it.
    /// </summary>
    public float VertexDistance = 1.0f;

    /// <summary>
    /// Copied from the value node's OrbitHeight in GetProjectileValues.
    /// </summary>
    public float m_orbitRange;

    private Log m_logger;

    public override void Awake()
    {
        base.Awake();

        m_logger = new Log("Super_laser_projectile");
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so Move advances
        // by one physics step.
        Move(Time.deltaTime);
    }

    public override void Move(float deltaTime)
    {
        if (SurfaceTarget != null)
        {
            // Re-pinned on every step, so the shot stays on the moving body until the collision
            // resolves.
            gameObject.transform.position = TargetedObject.transform.position + SurfaceTarget.TargetedPositionRelativeToTargetObject;

            setPhysics(true);
        }
        else if (IsAlive == true)
        {
            // The far point is measured from the world origin, not from the shot: a velocity of
            // (0,3,4) with a far clip plane of 1000 gives (0,600,800).
            Vector3 direction = Vector3.Normalize(Velocity) * Camera.main.farClipPlane;

            // Cleared before the move, so this branch runs only once per shot.
            IsAlive = false;

            gameObject.transform.position = direction;
        }
    }

    public override void GetProjectileValues(PlayerData _projectileOwner)
    {
        // One value node supplies both the shared projectile values and the orbit height.
        ProjectileValueNode range = _projectileOwner.GetPlayerDataHandler().GetProjectileValues("projectile_solaser");

        setProjectileValues(range);

        m_orbitRange = range.OrbitHeight;
    }

    public override void PreReadProjectileValues(PlayerData _projectileOwner)
    {
        // Reads exactly the same values as GetProjectileValues.
        GetProjectileValues(_projectileOwner);
    }

    #region collision

    public override SubprojectileSplit ResolveCollision(Collider collider, out GameObject hitPlanet)
    {
        hitPlanet = null;

        // Without a target nothing is resolved, and the shot only gets the empty split returned at
        // the end.
        if (collider != null && TargetedObject != null)
        {
            if (collider.gameObject.CompareTag("Planet") || collider.gameObject.CompareTag("Sun"))
            {
                CelestialBody targetPlanet = TargetedObject.GetComponent<CelestialBody>();
                CelestialBody hitPlanetScript = collider.gameObject.GetComponent<CelestialBody>();

                // Bodies are matched by network ID, so a planet or sun the beam touches on the way
                // is ignored.
                if (hitPlanetScript != null && targetPlanet != null && hitPlanetScript.PlanetNetworkID == targetPlanet.PlanetNetworkID)
                {
                    DeathExplosion = ExplosionType.PLANET;
                    hitPlanet = collider.gameObject;

                    List<GameObject> buildingList = targetPlanet.GetBuildinglist();
                    List<BuildingDefenceSystemScript> defenceList = new List<BuildingDefenceSystemScript>();

                    foreach (GameObject building in buildingList)
                    {
                        BuildingDefenceSystemScript buildingDefenceSystemScript = building.GetComponent<BuildingDefenceSystemScript>();

                        if (buildingDefenceSystemScript != null)
                        {
                            defenceList.Add(buildingDefenceSystemScript);
                        }
                    }

                    // The arranged order decides which defence is asked first to protect each
                    // building.
                    defenceList = arrangeDefenses(defenceList);

                    // Damage is centred on the surface target adjusted for the body's current
                    // rotation; SurfaceTarget is dereferenced here without a check.
                    Vector3 affectedAreaCenter = SurfaceTarget.GetTargetPositionAdjustedForRotation(hitPlanetScript.gameObject);

                    List<Identifier> defenceIdList = new List<Identifier>();

                    foreach (GameObject building in buildingList)
                    {
                        if (Vector3.Distance(affectedAreaCenter, building.transform.position) < Radius)
                        {
                            bool protect = false;

                            foreach (BuildingDefenceSystemScript defence in defenceList)
                            {
                                // A defence that already shielded a building in this pass counts
                                // as protecting again without being asked.
                                if (defenceIdList.Contains(defence.BuildingNetworkId) || defence.IsBuildingProtectedFromDamage(building, this, affectedAreaCenter))
                                {
                                    SendDefenceEvents(defence);

                                    protect = true;

                                    defenceIdList.Add(defence.BuildingNetworkId);

                                    break;
                                }
                            }

                            if (protect == true)
                            {
                                // This break leaves the building loop, so buildings after a
                                // protected one in the list take no damage from this shot.
                                break;
                            }

                            BaseBuilding baseBuilding = building.GetComponent<BaseBuilding>();

                            if (baseBuilding != null && protect == false)
                            {
                                float distance = Vector3.Distance(affectedAreaCenter, building.transform.position);
                                // Cities take falloff from DamageToPopulation instead of Damage.
                                float falloff = calculateDamageFalloff(Damage, distance, Radius);

                                if (building.GetComponent<BuildingCityScript>() != null)
                                {
                                    falloff = calculateDamageFalloff(DamageToPopulation, distance, Radius);
                                }

                                // The cast truncates toward zero, so a falloff of 12.9 deals 12.
                                hitBuilding(baseBuilding, (int)falloff);

                                SendAttackEvents(baseBuilding, (int)falloff);
                            }
                            else if (baseBuilding == null)
                            {
                                m_logger.BufferDebug("Game object inside laser damage radius was in a list of buildings but did not have a BaseBuilding or derived component attached.");
                            }
                        }
                    }

                    IsAlive = false;
                    // The shot dies at the impact centre, so its explosion and the beam end appear
                    // there.
                    gameObject.transform.position = affectedAreaCenter;
                }
            }
        }

        // A split time of float.MinValue, an empty list and the "NONE" identifier mean no
        // subprojectiles.
        return new SubprojectileSplit(float.MinValue, new List<SubprojectileData>(), new Identifier("NONE"));
    }

    public override GameObject Explode(CelestialBody hitPlanet, ExplosionType explosionType, bool parentToPlanet)
    {
        GameObject explosion = base.Explode(hitPlanet, explosionType, parentToPlanet);

        // The origin building must carry BuildingSuperWeaponLaserScript, or this line has no
        // component to call.
        Vector3 start = m_weaponOriginBuilding.GetComponent<BuildingSuperWeaponLaserScript>().GetWeaponTargetingPosition();

        createrLaserBeamBetweenPoints(start, explosion.transform.position);

        return explosion;
    }

    private void createrLaserBeamBetweenPoints(Vector3 start, Vector3 end)
    {
        Debug.Log("gameObject: " + gameObject);

        List<Vector3> laserBeamEnds = new List<Vector3>();
        laserBeamEnds.Add(start);

        // For a length of 10 and a VertexDistance of 1 this gives 10, and the loop adds 8 points
        // at 1 to 8 units, so with both ends the beam has 10 vertices. A length under twice
        // VertexDistance gives only the two ends.
        int numberOfPoints = (int)(Vector3.Distance(start, end) / VertexDistance);

        for (int t = 1; t < numberOfPoints - 1; ++t)
        {
            laserBeamEnds.Add(Vector3.MoveTowards(start, end, (t * VertexDistance)));
        }

        laserBeamEnds.Add(end);

        Debug.Log("_laserBeamEnds.Count: " + laserBeamEnds.Count);

        Mesh mesh = MeshGenerator.CreateMeshLine(laserBeamEnds, NumberOfEdges, BeamThickness, false);

        // The beam lives on a separate instance, so it can outlive this projectile and fade on its
        // own.
        GameObject particles = Instantiate(Particles) as GameObject;

        particles.AddComponent<MeshFilter>();
        particles.AddComponent<MeshRenderer>();

        particles.GetComponent<MeshFilter>().mesh.Clear();
        // The beam's particles and mesh are shown only if this projectile's renderer is enabled.
        particles.GetComponent<ParticleEmitter>().emit = gameObject.renderer.enabled;
        particles.GetComponent<MeshRenderer>().enabled = gameObject.renderer.enabled;

        particles.GetComponent<MeshRenderer>().material = LaserMaterial;
        particles.GetComponent<MeshFilter>().sharedMesh = mesh;

        // Tints the renderer's own material instance with the laser material's colour.
        particles.renderer.material.color = LaserMaterial.color;

        particles.AddComponent<Fading>();

        particles.GetComponent<Fading>().SetFadeSpeed(LaserFadeSpeed);
    }
    #endregion
}
