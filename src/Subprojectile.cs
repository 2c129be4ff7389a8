/*
 * Moves a sub-projectile straight toward a surface point on a target body each physics step, and
 * on arrival spawns an impact effect chosen by its Explosion type before destroying itself. The
 * aim point comes from SurfaceTarget, adjusted for the body's rotation. Effects are placed on the
 * body's surface directly beneath the projectile, parented to the body so they turn with it, faced
 * outward, and destroyed after their particle system's duration. PLANET impacts on SGT_Planet
 * bodies also leave smoke and, through the DecalController, a crater, or a water explosion when no
 * crater can be made.
 */
using System;
using UnityEngine;
using Interplanetary;

public class Subprojectile : MonoBehaviour
{
    public GameObject TargetObject;
    public float Speed; // units(world space) per second
    public ExplosionType Explosion;

    public GameObject PlanetExplosionPrefab;
    public GameObject ForceFieldExplosionPrefab;
    public GameObject KineticExplosionPrefab;
    public GameObject SmokePrefab;
    public GameObject WaterExplosion;

    public SurfaceTargetingData SurfaceTarget;
    
    private void FixedUpdate()
    {
        Vector3 target_position = SurfaceTarget.GetTargetPositionAdjustedForRotation(TargetObject);
        Vector3 target_direction = target_position - gameObject.transform.position;
        // Normalising makes each step exactly Speed * deltaTime long, whatever the distance.
        target_direction.Normalize();

        Vector3 targetPositionAboveCelestialBody = Vector3.zero;
        Vector3 targetDirectionAboveCelestialBody = Vector3.zero;

        // If the missile doesn't have a target then probably something has gone awry. This shot should not propagate and should maybe produce some sound or other features.
        if (TargetObject != null)
        {
            // Centre plus the unit vector toward the projectile times Radius gives the surface
            // point under the projectile. For example, centre (0,0,0), radius 5 and projectile at
            // (0,0,20) give (0,0,5), and the direction from the centre, (0,0,5), points straight
            // outward.
            targetPositionAboveCelestialBody = TargetObject.transform.position +
                                               Vector3.Normalize(gameObject.transform.position -
                                                                 TargetObject.transform.position)*
                                               TargetObject.GetComponent<CelestialBody>().Radius;
            targetDirectionAboveCelestialBody = targetPositionAboveCelestialBody - TargetObject.transform.position;
        }
        else
        {
            // Without a target, the placement point falls back to the projectile's own position.
            targetPositionAboveCelestialBody = gameObject.transform.position;
            targetDirectionAboveCelestialBody = gameObject.transform.position;
        }

        // Time.deltaTime inside FixedUpdate is the fixed timestep, so movement advances per
        // physics step.
        gameObject.transform.position += target_direction * Speed * Time.deltaTime;

        // Arrival means being within one step's travel after moving: Speed 50 with a 0.02 s step
        // explodes within 1 unit of the target.
        if (Vector3.Distance(gameObject.transform.position, target_position) <= Speed * Time.deltaTime)
        {
            switch (Explosion)
            {
                case ExplosionType.DEFAULT:
                    if (PlanetExplosionPrefab != null)
                    {
                        // Each effect is parented to the target after spawning so it follows the
                        // body's rotation, and is scheduled for removal after its particle
                        // duration.
                        GameObject explosion = Instantiate(PlanetExplosionPrefab, targetPositionAboveCelestialBody, Quaternion.identity) as GameObject;
                        SoundManager.GetCurrentSoundManager().PlayWeaponHitSound(SoundManager.WeaponHit.basic_explosion, explosion);
                        Destroy(explosion, explosion.GetComponent<ParticleSystem>().duration);
                        explosion.transform.parent = TargetObject.transform;
                        explosion.transform.forward = targetDirectionAboveCelestialBody;
                    }
                    if (SmokePrefab != null)
                    {
                        GameObject projectileSmoke = Instantiate(SmokePrefab, targetPositionAboveCelestialBody, Quaternion.identity) as GameObject;
                        Destroy(projectileSmoke, projectileSmoke.GetComponent<ParticleSystem>().duration);
                        projectileSmoke.transform.parent = TargetObject.transform;
                        projectileSmoke.transform.forward = targetDirectionAboveCelestialBody;
                    }
                    break;
                // Planet impacts play the surface-hit sound, while the default case plays the
                // basic explosion sound.
                case ExplosionType.PLANET:
                    GameObject planetExplosionObject = null;
                    if (PlanetExplosionPrefab != null)
                    {
                        planetExplosionObject = Instantiate(PlanetExplosionPrefab, targetPositionAboveCelestialBody, Quaternion.identity) as GameObject;
                        SoundManager.GetCurrentSoundManager().PlayWeaponHitSound(SoundManager.WeaponHit.surface_hit, planetExplosionObject);
                        Destroy(planetExplosionObject, planetExplosionObject.GetComponent<ParticleSystem>().duration);
                        planetExplosionObject.transform.parent = TargetObject.transform;
                        planetExplosionObject.transform.forward = targetDirectionAboveCelestialBody;
                    }

                    //Create smoke and crater under explosion
                    if (TargetObject.GetComponent<SGT_Planet>() != null)
                    {
                        // The crater needs a DecalController and a spawned smoke object, because
                        // the crater is placed under the smoke.
                        GameObject projectileSmoke = null;
                        if (SmokePrefab != null)
                        {
                            projectileSmoke = Instantiate(SmokePrefab, targetPositionAboveCelestialBody, Quaternion.identity) as GameObject;
                            Destroy(projectileSmoke, projectileSmoke.GetComponent<ParticleSystem>().duration);
                            projectileSmoke.transform.parent = TargetObject.transform;
                            projectileSmoke.transform.forward = targetDirectionAboveCelestialBody;
                        }

                        if (TargetObject.GetComponent<DecalController>() != null && projectileSmoke != null)
                        {
                            bool craterIsCreated = false;
                            DecalData thisProjectileDecal;
                            if (gameObject.GetComponent<DecalData>() != null)
                            {
                                thisProjectileDecal = gameObject.GetComponent<DecalData>();
                            }
                            else
                            {
                                Debug.LogError(name + " tried to create decals without DecalData component. Aborting decal creation");
                                // This break leaves the whole switch and skips the crater, but the
                                // projectile is still destroyed after the switch.
                                break;
                            }

                            if (projectileSmoke != null && !craterIsCreated)
                            {
                                //Create crater under smoke at the point of impact
                                if (!TargetObject.GetComponent<DecalController>().CreateCraterDecal(projectileSmoke, thisProjectileDecal))
                                {
                                    // A false result from CreateCraterDecal is treated as a water
                                    // hit: the smoke is removed and the same variable then holds
                                    // the water explosion.
                                    Destroy(projectileSmoke);
                                    
                                    //No crater was created. Planet must've been under water. Create water explosion.
                                    if (WaterExplosion != null)
                                    {
                                        projectileSmoke = Instantiate(WaterExplosion, targetPositionAboveCelestialBody, Quaternion.identity) as GameObject;
                                        Destroy(projectileSmoke, projectileSmoke.GetComponent<ParticleSystem>().duration);
                                        projectileSmoke.transform.parent = TargetObject.transform;
                                        projectileSmoke.transform.forward = targetDirectionAboveCelestialBody;
                                    }
                                }

                                craterIsCreated = true;
                            }

                        }
                    }
                    break;
                case ExplosionType.FORCE_FIELD:
                    if (ForceFieldExplosionPrefab != null)
                    {
                        GameObject explosion = Instantiate(ForceFieldExplosionPrefab, targetPositionAboveCelestialBody, Quaternion.identity) as GameObject;
                        // Force-field and kinetic impacts play defence sounds instead of
                        // weapon-hit sounds.
                        SoundManager.GetCurrentSoundManager().PlayDefenceSounds(SoundManager.DefenceEvents.shield_defence, explosion);
                        Destroy(explosion, explosion.GetComponent<ParticleSystem>().duration);
                        explosion.transform.parent = TargetObject.transform;
                        explosion.transform.forward = targetDirectionAboveCelestialBody;
                    }
                    break;
                case ExplosionType.KINETIC_DEFENCE:
                    if (KineticExplosionPrefab != null)
                    {
                        GameObject explosion = Instantiate(KineticExplosionPrefab, targetPositionAboveCelestialBody, Quaternion.identity) as GameObject;
                        SoundManager.GetCurrentSoundManager().PlayDefenceSounds(SoundManager.DefenceEvents.kinetic_defence, explosion);
                        Destroy(explosion, explosion.GetComponent<ParticleSystem>().duration);
                        explosion.transform.parent = TargetObject.transform;
                        explosion.transform.forward = targetDirectionAboveCelestialBody;
                    }
                    break;
            }

            // Runs after every Explosion value, including ones with no matching case, so the
            // projectile is removed on arrival.
            Destroy(gameObject);
        }
    }
}
