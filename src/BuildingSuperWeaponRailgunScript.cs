using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Fires a volley where the first shot is the main prefab and the rest are random small asteroids.
/// </summary>
public class BuildingSuperWeaponRailgunScript : BuildingWeaponSystemScript
{ 

    public GameObject WeaponLaunchPosition { get; set; }
	private int m_firingCounter;
	private List<GameObject> m_asteroidPreFabs;
	public GameObject Small_asteroid_1;
	public GameObject Small_asteroid_2;
	public GameObject Small_asteroid_3;
	public GameObject Small_asteroid_4;


	public override void InitBuilding(PlayerData _buildingOwner)
	{
        base.InitBuilding(_buildingOwner);
		m_projectileDataKey = "projectile_asteroid";
		// Only assigned small asteroid prefabs are kept, so the list may be empty.
		m_asteroidPreFabs = new List<GameObject>();
		if(Small_asteroid_1 != null)
		{
			m_asteroidPreFabs.Add(Small_asteroid_1);
		}

		if (Small_asteroid_2 != null)
		{
			m_asteroidPreFabs.Add(Small_asteroid_2);
		}

		if (Small_asteroid_3 != null)
		{
			m_asteroidPreFabs.Add(Small_asteroid_3);
		}
		
		if (Small_asteroid_4 != null)
		{
			m_asteroidPreFabs.Add(Small_asteroid_4);
		}
    }

	public override void PlayShootingSound()
	{
	}

	public override GameObject Shoot(Interplanetary.WeaponShotInfo shot)
    {
		GameObject bullet = null;

		//project the first asteroid as the super railgun

		if (m_firingCounter == 0)
		{
			bullet = (GameObject)Instantiate(ProjectilePreFab, shot.ProjectilePosition, Quaternion.identity);
		}
		else
		{
			//use small asteroids as projectile

			if (m_asteroidPreFabs.Count > 0)
			{
				int choice = Random.Range(0, m_asteroidPreFabs.Count);
				bullet = (GameObject)Instantiate(m_asteroidPreFabs[choice], shot.ProjectilePosition, Quaternion.identity);

			}
		}

		// Reached when the list of small asteroids is empty, so later shots fall back to the main
		// prefab.
		if (bullet == null)
		{
			Debug.LogWarning("Failsafe triggered in BuildingSuperWeaponRailgunScript. _projectile PreFab was null. ");
			bullet = (GameObject)Instantiate(ProjectilePreFab, shot.ProjectilePosition, Quaternion.identity);
		}

		BaseProjectile projectileScript = bullet.GetComponent<BaseProjectile>();
        if (projectileScript != null)
		{
            projectileScript.SetProjectileValues(shot.ShootingDirection, true, shot.ownerId, shot.WeaponId, shot.OriginPlanetId, shot.ProjectileID, shot.SurfaceTarget);
            projectileScript.setupProjectile(gameObject);
			if(shot.SurfaceTarget != null)
            {
                List<GameObject> _planetlist = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetPlanetList();
                GameObject planet = _planetlist.Find((_planet) => _planet.GetComponent<CelestialBody>().PlanetNetworkID == shot.SurfaceTarget.TargetedPlanetID);
                projectileScript.TargetedObject = planet;
            }
        }

        bullet.transform.position = shot.ProjectilePosition;
        shot.ShootingDirection.Normalize();

        GameManager.GetCurrentGameManager.CurrentTimeStateHandler.addBulletToTimeState(bullet);
		DestroyPhase2TargetingCrosshair();
        // Wraps to 0 after Projectile_amount shots, so the next volley starts with the main prefab
        // again. Example: amount 4 gives main, small, small, small.
        m_firingCounter += 1;

		if (m_firingCounter >= ProjectilePreFab.GetComponent<BaseProjectile>().Projectile_amount)
		{
			m_firingCounter = 0;
		}
        return bullet;
    }

	/// <summary>
	/// OVERRIDEN from BuildingWeaponSystemScript!!
	/// calculates the point in the orbit of the asteroid belt where the asteroid is going to be dropped. 
	/// it is "fired" to out of screen (the asteroid is moved to the point in this function) so that it's travel
	/// is in the direction we want it to hit the surface.
	/// otherwise the asteroid would travel directly outwards from the planet.
	/// </summary>
	/// <returns></returns>
	public override Vector3 GetWeaponTargetingPosition()
	{
		Vector3 tgtPos = Vector3.zero;
		Vector3 buildingOwnerPlanetPosition = m_buildingOwnerPlayer.GetPlayerPlanet().transform.localPosition;
		Vector3 sunPosition = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetSun().transform.position;
		float asteroidBeltRadius = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetAsteroidBeltRadius();

		// Uses local positions, unlike the other weapons, so building and planet must share a
		// parent space for this direction to hold.
		tgtPos = transform.localPosition - buildingOwnerPlanetPosition;
		tgtPos.y = 0;
		tgtPos.Normalize();
		// The drop point sits on the asteroid belt circle around the sun, in the building's
		// direction from the planet.
		tgtPos *= asteroidBeltRadius;
		

		tgtPos += sunPosition;


		return tgtPos;
	}
}
