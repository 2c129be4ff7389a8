using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

/// <summary>
/// Railgun shots record their flight path so that, on hitting a player planet, they split into
/// sub-projectiles timed from a point along that path.
/// </summary>
public class ProjectileRailgunScript : BaseProjectile
{
	// Properties from config file
	private float m_maxSplitRange;
	private float m_minSplitDistance;
	private int m_splitAmount;

	private ProjectileRoute m_route;
    private Interplanetary.Log m_logger;


	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		// m_maxSplitRange is still unset here; the route length is set again once projectile
		// values are read.
		m_route = new ProjectileRoute(m_maxSplitRange);
        m_logger = new Interplanetary.Log("railgun_projectile");
	}
	
	void FixedUpdate ()
	{	
		// Update and move projectile
		ProjectileUpdate(Time.deltaTime);
    }
	
	// Moves particle
	public override void Move (float deltaTime)
	{
		base.Move(deltaTime);
		// Adds particle position to the route
		m_route.AddPointToRoute(FlightDurationAtStart - FlightDuration, transform.position);
	}
	
	// resets the projectiles because ability was rolled back
	public override void ProjectileRouteReset(float _previousActionphaselenght)
	{
		// Rolling back shortens the recorded start time by the previous action phase length and
		// discards the route.
		FlightDurationAtStart = FlightDurationAtStart - _previousActionphaselenght;
		m_route.ClearRoute();
	}

	
	/// <summary>
	/// Resolves the collision.
	/// </summary>
	/// <returns>The subprojectile split of this collision, or null if the projectile does not split.</returns>
	/// <param name="collider">Collider.</param>
	public override SubprojectileSplit ResolveCollision(Collider collider, out GameObject hitObject)
	{
		hitObject = null;
		// Null is returned for any hit that is not a player planet.
		Interplanetary.SubprojectileSplit subProjectileSplit = null;
		// Check that all conditions are met
		if(collider != null)
		{	
			// Check if hitting a planet
			if(collider.gameObject.CompareTag("Planet") || collider.gameObject.CompareTag("Sun"))
			{	
				hitObject = collider.gameObject;
				DeathExplosion = ExplosionType.PLANET;
				// This position is local, global position is the game object positon
				Vector3 hitLocation = transform.position;

				PlayerPlanetScript planetScript = collider.gameObject.GetComponent<PlayerPlanetScript>();
				
				if(planetScript != null)
				{
					DeathExplosion = ExplosionType.SPLIT;
					
					Vector3 hitPositionNormal = hitLocation - planetScript.transform.position;
					hitPositionNormal.Normalize();
					// Plane through the planet centre facing the hit, used to keep sub-targets on
					// the hit hemisphere.
					Plane planeAtHit = new Plane(hitPositionNormal, planetScript.transform.position);
					
					List<SubprojectileData> subProjectiles = new List<SubprojectileData> ();

					for (int i = 0; i < m_splitAmount; i++)
					{
						// Scale x is used as the sphere radius, which assumes a uniformly scaled
						// planet.
						float planetSphereRadius = collider.gameObject.transform.lossyScale.x;

						bool tooClose = true;
						int catchCount = 0;
						int catchLimit = 100;
						
						Vector3 targetPositionRelative = new Vector3();
						Vector3 targetPosition = new Vector3();
						// At most 100 tries per sub-target; if all are too close, the last try is
						// used anyway.
						while (tooClose && catchCount < catchLimit)
						{
							tooClose = false;
							catchCount++;

							targetPositionRelative = Random.onUnitSphere * planetSphereRadius;
							targetPosition = planetScript.transform.position + targetPositionRelative;

							if(!planeAtHit.SameSide(hitLocation, targetPosition))
							{
								// A point on the far hemisphere is mirrored across the plane onto
								// the hit side.
								targetPositionRelative = Vector3.Reflect(targetPositionRelative, hitPositionNormal);
								targetPosition = planetScript.transform.position + targetPositionRelative;
							}
							
							// Check distances from other sub targets
							for (int n = 0; n < subProjectiles.Count; n++)
							{
								// Distances are compared in planet-relative coordinates, so the
								// planet's position does not affect spacing.
								float distA = Vector3.Distance(subProjectiles[n].DestinationRelativeToTarget, targetPositionRelative);
								if (distA < m_minSplitDistance)
								{
									tooClose = true;
									break;
								}
							}
						}

                        // Inflict splitted railgun damages
                        List<GameObject> buildingsList = planetScript.GetBuildinglist();
                        List<BuildingDefenceSystemScript> defences = new List<BuildingDefenceSystemScript>();
                        // Get a list of the defence buildings on this planet
                        foreach (GameObject building in buildingsList)
                        {
                            BuildingDefenceSystemScript defenceScript = building.GetComponent<BuildingDefenceSystemScript>();
                            if (defenceScript != null)
                            {
                                defences.Add(defenceScript);
                            }
                        }
                        // Get a list of the defence buildings in order of priority
                        defences = arrangeDefenses(defences);

                        ExplosionType deathExplosion = ExplosionType.PLANET;

                        // This creates a list of buildings hit by the projectile by the projectile to ignore later.
                        List<Identifier> hitBuildings = new List<Identifier>();
                        foreach (GameObject building in buildingsList)
                        {
                            // Get all buildings within detonation radius
                            if (Vector3.Distance(targetPosition, building.transform.position) < Radius)
                            {
                                // Check if defence system protects from damage
                                bool defenceFound = false;
                                foreach (BuildingDefenceSystemScript defence in defences)
                                {

                                    // If a defence building is protecting the building or has already intercepted a different projectile for this building, stop damage
                                    if (hitBuildings.Contains(defence.BuildingNetworkId) ||
                                    defence.IsBuildingProtectedFromDamage(building, this, targetPosition))
                                    {
                                        // Send event to server
                                        SendDefenceEvents(defence);
                                        // Mark as defended
                                        defenceFound = true;
                                        hitBuildings.Add(defence.BuildingNetworkId);
                                        deathExplosion = defence.Explosion;
                                        break;
                                    }
                                }
                                if (defenceFound)
                                {
                                    // When one building is defended, the rest of this
                                    // sub-projectile's radius is skipped.
                                    break;
                                }

                                BaseBuilding buildingScript = building.GetComponent<BaseBuilding>();
                                if (buildingScript != null && !defenceFound)
                                {

                                    // Calculate damage to hit building
                                    float distanceFromExplosion = Vector3.Distance(targetPosition, building.transform.position);
                                    float damageToBuilding = calculateDamageFalloff(Damage, distanceFromExplosion, Radius);
                                    if (building.GetComponent<BuildingCityScript>() != null)
                                    {
                                        damageToBuilding = calculateDamageFalloff(DamageToPopulation, distanceFromExplosion, Radius);
                                    }

                                    // Inflict damage to building
                                    hitBuilding(buildingScript, (int)damageToBuilding);
                                    // Send event to server
                                    SendAttackEvents(buildingScript, (int)damageToBuilding);

                                }
                                else if (buildingScript == null)
                                {
                                    m_logger.BufferDebug("Game object inside a projectile blast radius was in a list of buildings but did not have a BaseBuilding or derived component attached.");
                                }
                            }
                        }
                        // Defence interceptions are forgotten before the next sub-projectile, so
                        // one defence can stop each of them.
                        hitBuildings.Clear();

                        // Stores the defence explosion if one intercepted, otherwise the planet
                        // explosion, together with the y component of the planet rotation
                        // quaternion.
                        subProjectiles.Add(new SubprojectileData(targetPositionRelative, deathExplosion, planetScript.transform.rotation.y));

					}
					
					// Don't want to split too close form parent hit location?
					List<Vector3> locationList = m_route.GetRoutePositionsInOrder();
					Vector3 finalSplitPosition = Vector3.zero;
					// Walks the route backwards to the newest point whose direction to the hit
					// bends more than 15 degrees from the flight direction, or otherwise the
					// oldest point.
					for(int i = locationList.Count-1 ; i >= 0 ; i--)
					{
						Vector3 tempPos = locationList[i];
						if(i > 0)
						{
							Vector3 lastPos = locationList[i-1];
							Vector3 directionToPreviousPoint = tempPos - lastPos;
							Vector3 directionToHit = hitLocation - tempPos;
							if(directionToHit.magnitude > 0 && Vector3.Angle(directionToPreviousPoint, directionToHit) > 15f)
							{
								finalSplitPosition = tempPos;
								break;
							}
						}
						else{
							finalSplitPosition = tempPos;
							break;
						}
					}
					
					// Offset to the future
					float timeOfSplit = m_route.GetTimeOfPosition(finalSplitPosition);
                    subProjectileSplit = new SubprojectileSplit(timeOfSplit, subProjectiles, planetScript.PlanetNetworkID);
				}
				// Hit an something that is not going to split
				else
				{
				}

				// Projectile is done
				IsAlive = false;
			}
		}
		return subProjectileSplit;
	}

	/// <summary>
	/// Gets the values to projectile.
	/// </summary>
	/// <param name="_projectileOwner">Reference to player</param>
	public override void GetProjectileValues (PlayerData _projectileOwner)
	{
		readRailgunValues(_projectileOwner);
		// Route length follows the split range
		m_route.SetMaxLength(m_maxSplitRange);
	}

	public override void PreReadProjectileValues (PlayerData _projectileOwner)
	{
		readRailgunValues(_projectileOwner);
	}

	// Reads the railgun values from the owner's config
	private void readRailgunValues (PlayerData _projectileOwner)
	{
		ProjectileValueNode pr = _projectileOwner.GetPlayerDataHandler().GetProjectileValues("projectile_railgun");
		setProjectileValues(pr);
		m_maxSplitRange = pr.Max_split_range;
		// This compares against Max_split_distance, not the split range; an inverted pair falls
		// back to a minimum spacing of 1.
		if(pr.Min_split_distance > pr.Max_split_distance)
		{
			Debug.Log("Min_split_distance is higher than Max_split_distance. Setting m_minSplitDistance to 1.0f and m_maxSplitDistance to 2.0f.");
			m_minSplitDistance = 1.0f;
		}
		else
		{
			m_minSplitDistance = pr.Min_split_distance;
		}
		m_splitAmount = pr.Split_amount;
	}
	
	// Nested class for railgun route used in rollback for splitting
	// First version to rollback and apply splitting at the correct lifetime of the ability
	private class ProjectileRoute {
		
		/// <summary>
		/// Keys are flight times, so values come out in time order.
		/// </summary>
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
			float maxTime = 0;
			float minTime = float.MaxValue;
			Vector3 newestPosition = Vector3.zero;
			Vector3 oldestPosition = Vector3.zero;
			foreach(KeyValuePair<float, Vector3> p  in m_route)
			{
				if(p.Key > maxTime)
				{
					maxTime = p.Key;
					newestPosition = p.Value;
				}
				if(p.Key < minTime)
				{
					minTime = p.Key;
					oldestPosition = p.Value;
				}
			}
			
			// Only the single oldest point is removed per call, so the route shrinks by at most
			// one point per added point.
			if(Vector3.Distance(newestPosition, oldestPosition) > m_maxLength)
			{
				m_route.Remove(minTime);
			}
		}
		
		public void AddPointToRoute(float time, Vector3 position)
		{
			m_route.Add(time, position);
			trimRouteToLength(m_maxLength);
		}
		
		// Returns the float.maxvalue if the position is not found
		public float GetTimeOfPosition(Vector3 position)
		{
			foreach(KeyValuePair<float, Vector3> p  in m_route)
			{
				// Exact vector equality; only positions taken from this route are reliably found.
				if(p.Value == position)
				{
					return p.Key;
				}
			}
			return float.MaxValue;
		}
		
		public void ClearRoute()
		{
			m_route.Clear();
		}
		
		public List<Vector3> GetRoutePositionsInOrder()
		{
			return new List<Vector3>(m_route.Values);
		}
	}
}
