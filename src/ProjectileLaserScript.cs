using UnityEngine;
using System;
using System.Collections.Generic;
using Interplanetary;


/// <summary>
/// Laser shots do not travel: they snap to the surface target and resolve damage on the first
/// matching planet collision.
/// </summary>
public class ProjectileLaserScript : BaseProjectile
{
	// Properties
	public GameObject Particles;
	public float LaserFadeSpeed = 0.8f;
	
	public float BeamThickness = 0.5f;
	public int NumberOfEdges = 3;
	public float VertexDistance = 1.0f;
	
	public Material LaserMaterial;

	public bool RendererEnabled = false;
	
	private Interplanetary.Log m_logger;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake ()
	{
		base.Awake ();
		m_logger = new Interplanetary.Log("laser_projectile");
	}

	void FixedUpdate ()
	{
		// Update and move projectile
		Move (Time.deltaTime);
	}


	// Moves game object
	public override void Move (float deltaTime)
	{
		// With a surface target the laser is held on the targeted point of the moving planet every
		// step, with physics on so the collision can fire.
		if (SurfaceTarget != null) {
			// Set position
			gameObject.transform.position = TargetedObject.transform.position + SurfaceTarget.TargetedPositionRelativeToTargetObject;
			setPhysics (true);
		} else {
			// Without a surface target a live laser is sent to the camera far clip distance along
			// its velocity and marked dead, so it never lingers.
			if (IsAlive) {
				// Laser war fired and for some reason collision did not notify us, this is a bit hacky
				Vector3 temp = Vector3.Normalize (Velocity) * Camera.main.farClipPlane;
				// Clean up
				IsAlive = false;
				// Set game object position
				gameObject.transform.position = temp;
			}
		}
	}

	/// <summary>
	/// Gets the values to projectile.
	/// </summary>
	/// <param name="_projectileOwner">Reference to player</param>
	public override void GetProjectileValues (PlayerData _projectileOwner)
	{
		ProjectileValueNode pr = _projectileOwner.GetPlayerDataHandler().GetProjectileValues("projectile_laser");
		setProjectileValues(pr);
	}

	/// <summary>
	/// Pre-reading loads the same owner values as a normal read.
	/// </summary>
	public override void  PreReadProjectileValues (PlayerData _projectileOwner)
	{
		GetProjectileValues(_projectileOwner);
	}

	/// <summary>
	/// Resolves the collision.
	/// </summary>
	/// <returns>The subprojectile split of this collision.</returns>
	/// <param name="collider">Collider.</param>
	public override SubprojectileSplit ResolveCollision(Collider collider, out GameObject hitPlanet)
	{
		hitPlanet = null;
		// Both a collider and a targeted object are required; otherwise nothing is damaged and an
		// empty split is returned.
		if(collider != null && TargetedObject != null)
		{

			if(collider.gameObject.CompareTag("Planet") || collider.gameObject.CompareTag("Sun"))
			{

				CelestialBody planet = TargetedObject.GetComponent<CelestialBody>();
				// Get collided plantet if component is found
				CelestialBody collidedPlanet = collider.gameObject.GetComponent<CelestialBody>();
				// Only the planet the laser was aimed at takes damage; touching any other planet
				// or sun is ignored.
				if(collidedPlanet != null && planet != null && collidedPlanet.PlanetNetworkID == planet.PlanetNetworkID)
				{
					// Set explosion type  based on hit object
					DeathExplosion = ExplosionType.PLANET;
					// Set hit planet
					hitPlanet = collidedPlanet.gameObject;
					List<GameObject> buildingsList = planet.GetBuildinglist();
					List<BuildingDefenceSystemScript> defences = new List<BuildingDefenceSystemScript>(); 
					// Get a list of the defence buildings on this planet
					foreach(GameObject building in buildingsList) {
						BuildingDefenceSystemScript defenceScript = building.GetComponent<BuildingDefenceSystemScript>();
						if(defenceScript != null) {
							defences.Add(defenceScript);
						}
					}
					// Get a list of the defence buildings in order of priority
					defences = arrangeDefenses(defences);

					// This is the position on the surface in global coordinates
					Vector3 hitPosition = SurfaceTarget.GetTargetPositionAdjustedForRotation(collidedPlanet.gameObject);

					// This creates a list of buildings hit by the projectile by the projectile to ignore later.
					List<Identifier> hitBuildings = new List<Identifier>();
					foreach(GameObject building in buildingsList)
					{
						// Get all buildings within detonation radius
						if(Vector3.Distance(hitPosition, building.transform.position) < Radius)
						{
							// Check if defence system protects from damage
							bool defenceFound = false;
							// A defence that already intercepted once for this shot blocks every
							// later building it is tested against.
							foreach(BuildingDefenceSystemScript defence in defences) {

								// If a defence building is protecting the building or has already intercepted a different projectile for this building, stop damage
								if(hitBuildings.Contains(defence.BuildingNetworkId) || 
								defence.IsBuildingProtectedFromDamage(building, this, hitPosition)) 
								{
									// Send event to server
									SendDefenceEvents(defence);
									// Mark as defended
									defenceFound = true;
									hitBuildings.Add(defence.BuildingNetworkId);

									break;
								}
							}
							if(defenceFound) {
								// Once any building in the radius is defended, the remaining
								// buildings in the list are not damaged at all.
								break;
							}

							BaseBuilding buildingScript = building.GetComponent<BaseBuilding>();
							if(buildingScript != null && !defenceFound)
							{
								
								// Calculate damage to hit building
								float distanceFromExplosion = Vector3.Distance(hitPosition, building.transform.position);
								float damageToBuilding = calculateDamageFalloff(Damage, distanceFromExplosion, Radius);
								// Cities take population damage instead of building damage, with
								// the same distance falloff.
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
								m_logger.BufferDebug("Game object inside laser damage radius was in a list of buildings but did not have a BaseBuilding or derived component attached.");
							}
						}
					}
					
					// Projectile hit something and should be removed from game
					IsAlive = false;
					// Set projectile coordinates to the impact position
					gameObject.transform.position = hitPosition;

				}
			}
		}
		// Lasers never split: the split time is float.MinValue and the list is empty.
		return new SubprojectileSplit(float.MinValue, new List<SubprojectileData>(){}, new Identifier("NONE")); 
	}
	
	public override GameObject Explode (CelestialBody hitPlanet, ExplosionType explosionType, bool parentToPlanet)
	{
		// Starts projectile explosion and sets model type
		GameObject returnObject = base.Explode (hitPlanet,explosionType, parentToPlanet);
		// Generates laser beam effect
		Vector3 weaponOriginPosition = m_weaponOriginBuilding.transform.position;
		Vector3 hitPosition = returnObject.transform.position;
		// The beam runs from the firing building to the explosion spot, so the explosion must be
		// created first.
		createrLaserBeamBetweenPoints(weaponOriginPosition, hitPosition);
		return returnObject;
	}
	
	// Creates a laser beam starting from the weapon origin position and ending at target position
	private void createrLaserBeamBetweenPoints (Vector3 start, Vector3 end)
	{
		List <Vector3> points = new List<Vector3> ();
		points.Add (start);

		// Intermediate points are spaced VertexDistance apart; a distance of 10 with spacing 1
		// gives length 10 and adds points 1 through 8 between the two ends.
		int length = (int)(Vector3.Distance(start, end)/VertexDistance);
		for (int i = 1; i < length-1; i++)
		{
			Vector3 temp = Vector3.MoveTowards (start, end, i * VertexDistance);
			points.Add (temp);
		}
		points.Add (end);
		
		Mesh beamMesh = MeshGenerator.CreateMeshLine (points, NumberOfEdges, BeamThickness, false);

		GameObject laserBeam = (GameObject)GameObject.Instantiate (Particles);

		laserBeam.AddComponent<MeshFilter> ();
		laserBeam.AddComponent<MeshRenderer> ();
		
		laserBeam.GetComponent<MeshFilter> ().mesh.Clear ();

		// The beam emits and renders only if the projectile itself is visible; Fading switches the
		// renderer on later during action playback.
		laserBeam.GetComponent<ParticleEmitter> ().emit = gameObject.renderer.enabled;
		laserBeam.GetComponent<MeshRenderer> ().enabled = gameObject.renderer.enabled;
		laserBeam.GetComponent<MeshRenderer> ().material = LaserMaterial;
		laserBeam.GetComponent<MeshFilter> ().sharedMesh = beamMesh;
		laserBeam.renderer.material.color = LaserMaterial.color;
		laserBeam.AddComponent<Fading> ();

		// The beam fades with this laser's own speed rather than the Fading default.
		laserBeam.GetComponent<Fading> ().SetFadeSpeed(LaserFadeSpeed);
	}
}
