using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Interplanetary;

/****
 * Script for Missile behaviour.
 ***/

public class ProjectileMissileScript : BaseProjectile
{
	// Override for property in BaseProjectile, determines orbitingdistance of missile projectile
	private float m_orbitingDistance;

	private Interplanetary.Log m_logger;
	
	private bool m_orbiting;
    /// <summary>
    /// Identifiers of defences this missile has already passed without being stopped, so each one
    /// only rolls once while the missile stays in its range.
    /// </summary>
    private List<Identifier> m_defenceBuildingIdsInRange;
	
	// Has to be stored trough simulations for things to work
	// These values are updated during orbiting after the lock on to target is done
	private List<Vector3> m_orbitingRoute;
	/// <summary>
	/// Index of the route point being approached; starts at 1 because point 0 is the position where
	/// orbiting began.
	/// </summary>
	private int m_nextOrbitRoutePoint;
	
	/****
	 * Simulation times
	 ***/
	private Vector3 m_previousTargetPosition;
	private Quaternion m_previousTargetRotation;
	private Vector3 m_previousSimulatedTargetPosition;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public override void Awake()
	{
		base.Awake();
		m_logger = new Interplanetary.Log("missile_projectile");
		m_orbiting = false;

        m_defenceBuildingIdsInRange = new List<Identifier>();
    }

	void FixedUpdate() 
	{
		// Update and move projectile
		ProjectileUpdate(Time.deltaTime);
	}
	/// <summary>
	/// Moves this instance.
	/// </summary>
	public override void  Move(float deltaTime)
	{
		// When not locked on target, just fly in a straight line
		if(!LockedOnTarget)
		{	
			// Handle lock on
			base.Move(deltaTime);
			
			// Lock-on is tested after the straight move, so the lock applies from the following
			// step.
			bool locked = handleLockingOnTarget();
			if(locked)
			{
				// The confirmation sound plays on every step while locked here, not only on the
				// first.
				SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.target_confirm, gameObject);
			}
		}
		else
		{
			moveAfterLockOn(deltaTime);
		}
		// Store previous position of target
		if(TargetedObject != null)
		{
			m_previousSimulatedTargetPosition = TargetedObject.transform.position;
		}
    }

    /// <summary>
    /// Same movement as Move but also rolls defence interceptions and stores the target rotation,
    /// with no sound.
    /// </summary>
    public override void SimulateMovement(float deltaTime)
    {
        // When not locked on target, just fly in a straight line
        if (!LockedOnTarget)
        {
            // Handle lock on
            base.Move(deltaTime);

            bool locked = handleLockingOnTarget();
        }
        else
        {
            moveAfterLockOn(deltaTime);
        }
        // Store previous position of target
        if (TargetedObject != null)
        {
            CelestialBody _celestialBody = TargetedObject.GetComponent<CelestialBody>();
            if(_celestialBody != null)
            {
                List<GameObject> buildings = _celestialBody.GetBuildinglist();
                foreach(GameObject building in buildings)
                {
                    BuildingDefenceSystemScript defenceScript = building.GetComponent<BuildingDefenceSystemScript>();

                    if(defenceScript != null)
                    {
                        // A defence rolls only if it can intercept this projectile type, has not
                        // rolled already and the missile is within its range radius.
                        if(this.InterceptingDefences.Contains(defenceScript.BuildingType) && 
                            !this.m_defenceBuildingIdsInRange.Contains(defenceScript.BuildingNetworkId) &&  
                            Vector3.Distance(this.gameObject.transform.position, 
                                defenceScript.gameObject.transform.position) <= defenceScript.Building_range_radius)
                        {
                            if (defenceScript.ProjectileIntercepted())
                            {
                                // Interception kills the missile, shows the defence explosion, and
                                // stops checking the remaining defences.
                                this.IsAlive = false;
                                this.DeathExplosion = defenceScript.Explosion;
                                this.SendDefenceEvents(defenceScript);
                                break;
                            }
                            else
                            {
                                this.m_defenceBuildingIdsInRange.Add(defenceScript.BuildingNetworkId);
                            }
                        }
                        else if(Vector3.Distance(this.gameObject.transform.position, defenceScript.gameObject.transform.position) > defenceScript.Building_range_radius)
                        {
                            this.m_defenceBuildingIdsInRange.Remove(defenceScript.BuildingNetworkId);
                        }
                    }
                }
            }
            m_previousSimulatedTargetPosition = TargetedObject.transform.position;
            m_previousTargetRotation = TargetedObject.gameObject.transform.rotation;
        }
    }
	
	private void moveAfterLockOn(float deltaTime)
	{
		// Fixed speed multiplier applied to both the approach and the orbit movement.
		float speedBoost = 600f;

		// Start generating planet orbit route if not already generated
		if(LockedOnTarget && !m_orbiting)
		{
			// Start moving towards at lock on target
			Vector3 dir = Vector3.Normalize(TargetedObject.transform.position - gameObject.transform.position);
			// Before orbiting, the missile flies straight at the planet centre at 600 units per
			// second.
			Vector3 temp = Vector3.Normalize (dir )* deltaTime * speedBoost;
			gameObject.transform.position += temp;
			
			// Determines the point of the projectile in orbiting
			CelestialBody targetPlanet = TargetedObject.GetComponent<CelestialBody>();
			if(targetPlanet != null)
			{
				// Check if reached orbit altitude
				float dist = targetPlanet.DistanceFromSurface(gameObject.transform.position);
				// Orbiting starts once the missile is within the orbit height of the surface.
				if( dist <= m_orbitingDistance)
				{
					// Generate orbiting target
					StartOrbitingTarget();
				}
			}

			// Set physics on in case visuals collider is on target surface
			if((FlightDurationAtStart - FlightDuration) > 0.5f)
			{
				setPhysics(true);
			}
			
		}
		// Orbit planet if distance to target is near
		else
		{
			setPhysics(true);

			// Get offset between starting position and now
			Vector3 sphereDistanceOffset = TargetedObject.transform.position - m_previousSimulatedTargetPosition;
			
			// Get rotation between starting rotation and now
			
			// http://stackoverflow.com/questions/253446/determining-the-rotation-needed-to-get-back-to-identity-quaternion-from-a-quate
			Quaternion rotationOffset = Quaternion.Inverse(m_previousTargetRotation) * TargetedObject.transform.rotation;
			
			// Apply surface rotation for route parts that are not reached
			Vector3 pointOffset = new Vector3();
			// Every route point is rotated around the planet centre and then shifted, keeping the
			// route fixed to the rotating, moving surface.
			for(int i = 0; i < m_orbitingRoute.Count; i++)
			{
				// Calculate rotation and set it to the orbiting route
				pointOffset = m_orbitingRoute[i] - TargetedObject.transform.position;
				pointOffset = rotationOffset * pointOffset;
				pointOffset += TargetedObject.transform.position;
				m_orbitingRoute[i] = pointOffset;
				
				// Apply surface movement
				m_orbitingRoute[i] += sphereDistanceOffset;
			}
			
			// Apply for orbiting point
			pointOffset = transform.position - TargetedObject.transform.position;
			pointOffset = rotationOffset * pointOffset;
			pointOffset += TargetedObject.transform.position;
			transform.position = pointOffset;
			
			// Apply surface movement for current point
			transform.position += sphereDistanceOffset;
			
			// Debug line for route
			for(int i = 0; i < m_orbitingRoute.Count; i++)
			{
				if(i+1 < m_orbitingRoute.Count)
					Debug.DrawLine(m_orbitingRoute[i], m_orbitingRoute[i+1], Color.green);
			}
			
			// Move towards orbit route point
			if(m_nextOrbitRoutePoint < m_orbitingRoute.Count)
			{
				Vector3 direction = m_orbitingRoute[m_nextOrbitRoutePoint] - gameObject.transform.position;
				// Step size is speed boost times m_speed and does not scale with deltaTime.
				Vector3 tempt = Vector3.Normalize(direction) * speedBoost * m_speed;
				// Check if the next orbit route point is reached
				if(tempt.magnitude >= direction.magnitude)
				{
					tempt = direction;
					m_nextOrbitRoutePoint++;
				}
				
				// Move the particle
				gameObject.transform.position += tempt;
			}
			
			// Resave the planet rotation
			m_previousTargetRotation = TargetedObject.transform.rotation;
		}
	}
	
	// Locks the missile to planet
	private bool handleLockingOnTarget()
	{
		// Check if missile should lock on a planet
		if(TargetedObject != null && Vector3.Distance(gameObject.transform.position, TargetedObject.transform.position) <= SeekingRange)
		{
			// Lock onto target planet
			LockedOnTarget = true;
		}
		// Once set, lock-on is never cleared here; the missile keeps the lock even if it leaves
		// seeking range.
		return LockedOnTarget;
	}
	
	/// <summary>
	/// Resolves the collision.
	/// </summary>
	/// <returns>The subprojectile split of this collision.</returns>
	/// <param name="collider">Collider.</param>
	public override SubprojectileSplit ResolveCollision(Collider collider, out GameObject hitPlanet)
	{
		hitPlanet = null;
		// Only a live missile resolves collisions, so a missile already intercepted or exploded
		// ignores later hits.
		if(collider != null && IsAlive)
		{
			// Check the target thing that it was locked on
			if(LockedOnTarget)
			{
				if(collider.gameObject.CompareTag("Planet") || collider.gameObject.CompareTag("Sun"))
				{
					// Set explosion type  based on hit object
					DeathExplosion = ExplosionType.PLANET;
					// Set hit planet
					hitPlanet = collider.gameObject;
					CelestialBody celestialBody =collider.gameObject.GetComponent<CelestialBody>();
					// A hit on any other body while locked does nothing beyond setting the
					// explosion type and hit planet.
					if(celestialBody != null && celestialBody.PlanetNetworkID == SurfaceTarget.TargetedPlanetID)
					{
						// Check orbiting
						if(!m_orbiting)
						{
							// Moves the projectile to its orbiting distance
							Vector3 dir = Vector3.Normalize(gameObject.transform.position - TargetedObject.transform.position);
							float dist = celestialBody.DistanceFromSurface(gameObject.transform.position);
							// The first surface contact pushes the missile back out to orbit
							// height instead of exploding; for example orbit height 5 at distance
							// 2 moves it 3 units outward.
							float travelLength = m_orbitingDistance - dist;
							gameObject.transform.position += travelLength * dir;
							
							StartOrbitingTarget();
						}
						else
						{
							// Blast is a sphere with set radius.
							List<GameObject> celestialBuildingsList = celestialBody.GetBuildinglist();
							Vector3 hitPosition = SurfaceTarget.GetTargetPositionAdjustedForRotation(celestialBody.gameObject);
							
							foreach(GameObject building in celestialBuildingsList)
							{
								// Get all buildings within detonation radius
								if(Vector3.Distance(hitPosition, building.transform.position) < Radius)
								{
									BaseBuilding buildingScript = building.GetComponent<BaseBuilding>();
									if(buildingScript != null)
									{
										// Calculate damage to hit building
										float distanceFromExplosion = Vector3.Distance(hitPosition, building.transform.position);
										float damageToBuilding = calculateDamageFalloff(Damage, distanceFromExplosion, Radius);
										if(building.GetComponent<BuildingCityScript>() != null)
										{
											damageToBuilding = calculateDamageFalloff(DamageToPopulation, distanceFromExplosion, Radius);
										}
										// Inflict damage to building
										hitBuilding(buildingScript, (int)damageToBuilding);
										// Send event to server
										SendAttackEvents(buildingScript, (int)damageToBuilding);
										
									}
									else if(buildingScript == null)
									{	
										m_logger.BufferDebug("Game object inside missile blast radius was in a list of buildings but did not have a BaseBuilding or derived component attached.");
									}
								}
							}
							
							// Projectile hit something and should be removed from game
							IsAlive = false;
							
							// Set projectile coordinates to the hit point
							gameObject.transform.position = hitPosition;
						}
					}
				}
			}
			else{
				// There was a version of laser and missile weapon were defence buildings could intercept the projectiles,
				// so just in case to avoid bugs.
				if(collider.gameObject.CompareTag("Planet") || collider.gameObject.CompareTag("Sun"))
				{
					// An unlocked missile that touches a planet or sun dies at once without
					// dealing damage.
					IsAlive = false;
					hitPlanet = collider.gameObject;
					DeathExplosion = ExplosionType.PLANET;
				}
			}
		}
		return new SubprojectileSplit(float.MinValue, new List<SubprojectileData>(){}, new Identifier("NONE")); 
	}
	
	/// <summary>
	/// Gets the values to projectile.
	/// </summary>
	/// <param name="_projectileOwner">Reference to player</param>
	override public void GetProjectileValues (PlayerData _projectileOwner)
	{
		ProjectileValueNode pr = _projectileOwner.GetPlayerDataHandler().GetProjectileValues("projectile_missile");
		setProjectileValues(pr);
		
		// Setup variables orbit around planets
		m_orbitingDistance = pr.OrbitHeight;
	}

	public override void  PreReadProjectileValues (PlayerData _projectileOwner)
	{
		GetProjectileValues(_projectileOwner);
	}
		
	private void StartOrbitingTarget()
	{
		m_orbiting = true;
		m_orbitingRoute = buildRouteToTargetPoint();
		m_nextOrbitRoutePoint = 1;
	}

	private List<Vector3> buildRouteToTargetPoint()
	{
		List<Vector3> returnRoute = new List<Vector3>();
		
		CelestialBody tempPlanet = TargetedObject.GetComponent<CelestialBody>();
		if(tempPlanet != null)
		{
			// The route runs from the current position to the rotated surface target at orbit
			// height; without a CelestialBody it stays empty and the missile does not move while
			// orbiting.
			returnRoute = tempPlanet.GenerateRouteBetweenPoints(gameObject.transform.position, SurfaceTarget.GetTargetPositionAdjustedForRotation(TargetedObject), m_orbitingDistance);
		}
		
		return returnRoute;
	}
}
