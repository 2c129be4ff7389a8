using UnityEngine;
using System.Collections.Generic;
using Interplanetary;


/// <summary>
/// Base for all weapon buildings: aiming state, payment, trajectory display, and sending and
/// replaying shots.
/// </summary>
public class BuildingWeaponSystemScript : BaseBuilding
{
	//Weapon to launch
	public float ProjectileMass = 1f;

	//Weapon's stats
	public bool IsTargeting;
	public bool IsTargeted, IsPaid;
	public float ShootingPower, minShootingPower = 1, maxShootingPower = 12;
	public float ShootingAngle;
	public float ShootingDelay;
	public Vector3 ShootingDirection;
	protected Vector3 m_bulletPosition = Vector3.zero;
    protected SurfaceTargetingData m_surfaceTarget;

	//Missile preFab
	//this used to be m_bullet, switched to public to access prefab userData
	public GameObject ProjectilePreFab;
	public GameObject TargetingCrosshair;
    public GameObject Phase2TargetingCrosshair;
	private GameObject WeaponTrajectory;

	public Color TargetingTrajectoryColor = Color.white;
	/// <summary>
	/// Set by each subclass in InitBuilding; chooses which projectile values the owner's data
	/// gives.
	/// </summary>
	protected string m_projectileDataKey;
	private Log m_logger;
	private bool m_ShowActiveTargetingIndicator;
	private bool m_initTargetingIndicator;
	private bool m_targetingActive;

	private GameObject m_activeWeaponTargetingIndicator;

	public Material m_trajectoryMaterial;
	private bool m_trajectoryHighlighted;
	public float m_highlightTimer, m_highlightTimerLimit = 0.5f;
	private float m_nonHighlightedAlpha;
	public float m_highlightedAlpha = 0.5f;
	private float m_highlightAlpha;
	public float m_targetHighlightAlpha;
	public float m_highlightSpeed;


	// Use this for initialization
	void Start()
	{
		m_logger = new Log("building_weapon_system_script");
		m_highlightSpeed = Camera.main.GetComponent<GameCameraScript>().TrajectoryHighlightSpeed;
		// Trajectory fade values come from the main camera script, so a camera without it fails
		// here.
		m_highlightAlpha = m_nonHighlightedAlpha = Camera.main.GetComponent<GameCameraScript>().TrajectoryNonHighlightAlpha;
		m_highlightedAlpha = Camera.main.GetComponent<GameCameraScript>().TrajectoryHighlightAlpha;
	}


	public override void UpdateBuilding()
	{
		base.UpdateBuilding();
		ManageTrajectoryVisibility();
		
		WeaponTargetingIndicatorUpdate();
	}

	/// <summary>
	/// Initializes the weapon targeting indicator nad keeps it showing on the weapon that's being aimed at.
	/// Shows when aiming, turns on when actively changing the value of it.
	/// </summary>
	private void WeaponTargetingIndicatorUpdate()
	{

		if (getIsBuilt() == true && m_initTargetingIndicator == false)
		{
			// The indicator needs the building to be built and a parent with PlayerPlanetScript.
			m_initTargetingIndicator = true; //initialize only once

			m_activeWeaponTargetingIndicator = (GameObject)Instantiate(transform.parent.gameObject.GetComponent<PlayerPlanetScript>().BuildingTargetingPrefab); //find the targeting prefab
			m_activeWeaponTargetingIndicator.transform.position = gameObject.transform.position + gameObject.transform.forward * 40f; //place it slightly above at the weapon
			m_activeWeaponTargetingIndicator.transform.LookAt(gameObject.transform);
			m_activeWeaponTargetingIndicator.transform.Rotate(-90f, 0f, 0f);
			m_activeWeaponTargetingIndicator.transform.parent = gameObject.transform;
			m_activeWeaponTargetingIndicator.renderer.material.color = Color.green; //identify the weapon with a color
			m_activeWeaponTargetingIndicator.renderer.enabled = false;               //hide it until it's needed
			// 40 units along the building's forward axis, scaled 50 times, and hidden until
			// targeting starts.
			m_activeWeaponTargetingIndicator.transform.localScale = m_activeWeaponTargetingIndicator.transform.localScale * 50f;
		}

		//@visual: if this weapon is targeting/aiming, show the targeting indicator on it
		if (GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.TargetingView)
		{
			if (m_targetingActive && m_ShowActiveTargetingIndicator == false)
			{
				m_ShowActiveTargetingIndicator = true;
				m_activeWeaponTargetingIndicator.renderer.enabled = m_ShowActiveTargetingIndicator;

			}

			if (m_targetingActive == false && m_ShowActiveTargetingIndicator == true)
			{
				m_ShowActiveTargetingIndicator = false;
				m_activeWeaponTargetingIndicator.renderer.enabled = m_ShowActiveTargetingIndicator;
			}
		}
		else
		{
			// Outside the targeting view it is hidden; the null check covers the time before the
			// building is built.
			if (m_activeWeaponTargetingIndicator != null
				&& m_activeWeaponTargetingIndicator.renderer.enabled == true)
			{ 
				m_activeWeaponTargetingIndicator.renderer.enabled = false;
			}
		}
	}

	public void TargetingFinalized()
	{
		m_targetingActive = false;
	}

	public void TargetingStarted()
	{
		m_targetingActive = true;
	}

	/// <summary>
	/// Gets the projectile mass.
	/// </summary>
	/// <returns>The projectile mass.</returns>
	public virtual float GetProjectileMass(PlayerData _weaponOwner)
	{
		return _weaponOwner.GetPlayerDataHandler().GetProjectileValues(m_projectileDataKey).Mass;
	}

	/// <summary>
	/// Sets the weapon's values (power, direction, delay).
	/// </summary>
	public void SetWeaponValues(float shootingPower, Vector3 shootingDirection, float shootingDelay, float shootingAngle, Vector3 bulletPosition)
	{
		ShootingPower = shootingPower;
		ShootingDirection = shootingDirection;
		ShootingDelay = shootingDelay;
		ShootingAngle = shootingAngle;
		m_bulletPosition = bulletPosition;
	}

	/// <summary>
	/// Clears the weapon values.
	/// </summary>
	public void ClearWeaponValues()
	{
		// Mesh is destroyed separately because destroying the object does not free a shared mesh.
		if (GetTrajectory() != null)
		{ //there was a mysterious bug related to deleting materials... this solves it
			Destroy(GetTrajectory().GetComponent<MeshFilter>().sharedMesh);
			Destroy(GetTrajectory());
		}

		IsTargeting = false;

		//if we had pressed enter on the targeting
		//it should be paid, so energy must decrease
		if (IsPaid)
		{
			GUI_Manager.GetInstance().ChangeGUIVisibility(true);
			GUI_Manager.GetInstance().GetCurrentPlayer().UsePlayerEnergy(-this.GetComponent<BuildingWeaponSystemScript>().Energy_cost_use);
			GUI_Manager.GetInstance().GetRecourceSystem().UpdateRecourceUI();
			IsPaid = false;
		}

		//targeting is cancelled:
		//destroy phase 2 indicator
		if (Phase2TargetingCrosshair != null) { Destroy(Phase2TargetingCrosshair); }
	}

	/// <summary>
	/// Sets the targeting state of this weapon.
	/// </summary>
	/// <param name="targeting">If set to <c>true</c> the weapon is targeting.</param>
	public void SetTargeting(bool targeting)
	{
		IsTargeting = targeting;
	}

	public bool GetTargeting()
	{
		return IsTargeting;
	}

	public void SetPaid(bool isitpaid)
	{
		IsPaid = isitpaid;
	}

	public bool GetPaid()
	{
		return IsPaid;
	}

	public bool IsWeaponPaid()
	{
		return IsPaid;
	}

	/// <summary>
	/// Sets the weapon's trajectory.
	/// </summary>
	/// <param name="trajectory">Trajectory.</param>
	public void SetTrajectory(GameObject trajectory)
	{
		WeaponTrajectory = trajectory;
		WeaponTrajectory.renderer.material = m_trajectoryMaterial;
		m_trajectoryHighlighted = false;
	}

	/// <summary>
	/// Gets the weapon's trajectory.
	/// </summary>
	/// <returns>The trajectory.</returns>
	public GameObject GetTrajectory()
	{
		return WeaponTrajectory;
	}

	/// <summary>
	/// Gets the shooting delay.
	/// </summary>
	/// <returns>The shooting delay.</returns>
	public float GetShootingDelay()
	{
		return ShootingDelay;
	}

    /// <summary>
	/// Sets the surface target of the weapon
	/// </summary>
	/// <param name="surfaceTarget">Target location</param>
	public void SetSurfaceTarget(SurfaceTargetingData surfaceTarget)
    {
        m_surfaceTarget = surfaceTarget;
    }

	//change the visibility of the trajectory according to the game state
	public void ManageTrajectoryVisibility()
	{
		//if we are looking at the battle of adrenalin, we don't need to see trajectories
		//only the ones of our own!
		PlayerData player = GameManager.GetCurrentGameManager.GetActivePlayer();
		// Only the active player's own trajectories are shown, and only in the targeting view.
		if (WeaponTrajectory != null && GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.TargetingView)
		{
			if (player != null &&
			GetOwnerID() == player.GetPlayerHomePlanetID())
			{
				WeaponTrajectory.GetComponent<MeshFilter>().renderer.enabled = true;
			}
			else
			{
				WeaponTrajectory.GetComponent<MeshFilter>().renderer.enabled = false;
			}
		}
		else if (WeaponTrajectory != null && GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView() != ViewManager.GameView.TargetingView)
		{
			WeaponTrajectory.GetComponent<MeshFilter>().renderer.enabled = false;
		}


		//it gets a bit complicated... but this checks if the current state of trajectory is just highlighted (semi-transparent)
		//is it really highlighted!? 
		//if not, check whether it was highlighted before... if so, then check if we're still in aiming phase or if we shot the bullet alrdy...
		//if not, set it to semitransparent and move to the next one.

		if (GetTrajectory() != null)
		{
			// Alpha moves towards its target by at most m_highlightSpeed each update, so it fades
			// instead of jumping.
			if (m_trajectoryHighlighted || m_targetingActive == true)
			{
				m_targetHighlightAlpha = m_highlightedAlpha;
			}
			else if (m_trajectoryHighlighted == false)
			{
				m_targetHighlightAlpha = m_nonHighlightedAlpha;
			}
			m_highlightAlpha = Mathf.MoveTowards(m_highlightAlpha, m_targetHighlightAlpha, m_highlightSpeed);
			WeaponTrajectory.renderer.material.color = new Color(m_trajectoryMaterial.color.r,
																m_trajectoryMaterial.color.g,
																m_trajectoryMaterial.color.b,
																m_highlightAlpha);

		}


		//change phase2 targeting crosshair's visibility
		if (this.Phase2TargetingCrosshair != null)
		{
			if (player != null &&
			GetOwnerID() == player.GetPlayerHomePlanetID())
			{
				Phase2TargetingCrosshair.GetComponent<MeshFilter>().renderer.enabled = true;
			}
			else
			{
				Phase2TargetingCrosshair.GetComponent<MeshFilter>().renderer.enabled = false;
			}
		}
	}

    /// <summary>
    /// Sends shooting information to the network.
    /// </summary>
    /// Also replicates the shot on the local client
    public void SendShootingInfoToNetwork()
    {
		// Without a planet the origin id stays uninitialized while the shots are still sent.
		GameObject planet = m_buildingOwnerPlayer.GetPlayerPlanet();
        Identifier WeaponOriginId = NetworkingConstants.UNINITIALIZED_ID;
        if (planet != null)
        {
            WeaponOriginId = planet.GetComponent<CelestialBody>().PlanetNetworkID;
        }

		ProjectilePreFab.GetComponent<BaseProjectile>().PreReadProjectileValues(m_buildingOwnerPlayer);
		// One server message per projectile position; the first is always the aimed position.
		List<Vector3> tmpProjectilePositions = CalculateProjectilePositions(ProjectilePreFab.GetComponent<BaseProjectile>().Projectile_amount);

		for (int i = 0; i < tmpProjectilePositions.Count; i++)
		{
			NetworkMultiplayer.TellServerWeaponWasShotWith(OwnerNetworkId, BuildingNetworkId, WeaponOriginId, ShootingPower, ShootingDirection, ShootingDelay, ShootingAngle, tmpProjectilePositions[i], m_surfaceTarget);
		}

        // The surface target is cleared after sending, so a later shot needs it set again.
        m_surfaceTarget = null;
    }

	/// <summary>
	/// Clears the targeting trajectory.(so it doesn't stay there when weapon is fired at the end of planning phase! )
	/// </summary>
	public void ClearTargetingTrajectory()
	{
		Destroy(WeaponTrajectory);
		
	}

	/// <summary>
	/// Weapon is shooting!
	/// </summary>
    public virtual GameObject Shoot(WeaponShotInfo shot)
    {
		GameObject bullet;

		bullet = (GameObject)Instantiate(ProjectilePreFab, shot.ProjectilePosition, Quaternion.identity);
		BaseProjectile projectileScript = bullet.GetComponent<BaseProjectile>();

        if (projectileScript != null)
        {
			// Projectile from buildings always have a direction
            projectileScript.SetProjectileValues(shot.ShootingDirection, true, shot.ownerId, shot.WeaponId, shot.OriginPlanetId, shot.ProjectileID, shot.SurfaceTarget);
            projectileScript.setupProjectile(gameObject);
			if(shot.SurfaceTarget != null)
            {
				List<GameObject> planets = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetPlanetList();
                GameObject planet = planets.Find((_planet) => _planet.GetComponent<CelestialBody>().PlanetNetworkID == shot.SurfaceTarget.TargetedPlanetID);
                projectileScript.TargetedObject = planet;
            }
        }
        else
        {
			m_logger.BufferDebug("Shot a projectile that doesn't have a BaseProjectile or derived component attached. Did someone forget to add the component to a projectile's prefab?");
        }

        bullet.transform.position = shot.ProjectilePosition;
        // Normalize acts on a copy of the struct's field here, as the shot was already passed on.
        shot.ShootingDirection.Normalize();


        // Register the bullet to time-state handler. 
		GameManager.GetCurrentGameManager.CurrentTimeStateHandler.addBulletToTimeState(bullet);

		//destroy phase 2 indicator
		DestroyPhase2TargetingCrosshair();

        return bullet;
    }


	#region VISUAL_FX_METHDOS

	public virtual void PlayShootingSound()
	{
		//determine the weapon type and play max 1 sound when shooting.
		//This: play weapon shooting sound, to be overriden in inherited weapons

	}
	#endregion Visual FX methods

	#region Weaponvisual updates

	public void SetTrajectoryHighlight(bool _highlighted)
	{
		m_trajectoryHighlighted = _highlighted;
	}

    public void SetPhase2TargetingCrosshair(GameObject _crosshair)
    {
        if (Phase2TargetingCrosshair != null)
        { Destroy(Phase2TargetingCrosshair); }
        Phase2TargetingCrosshair = (GameObject)Instantiate(_crosshair);
    }

    public void DestroyPhase2TargetingCrosshair()
    {
        if (Phase2TargetingCrosshair != null)
        { Destroy(Phase2TargetingCrosshair); }
    }
	#endregion Weaponvisual updates




	/// <summary>
	/// Compute the position where the weapon should be pointing. This is where SuperWeapons differ. 
	/// If the object happens to not be a weapon, it will return Vector3.zero.  
	/// </summary>
	/// <returns></returns>
	public virtual Vector3 GetWeaponTargetingPosition()
	{
		Vector3 tgtPos = Vector3.zero;
		Vector3 buildingOwnerPlanetPosition = m_buildingOwnerPlayer.GetPlayerPlanet().transform.position;
		// Point 10 percent past the planet's scale radius, towards this building, in the orbital
		// plane.
		float pLandRadius = (m_buildingOwnerPlayer.GetPlayerPlanet().transform.lossyScale.x * 1.1f);

		tgtPos = transform.position - buildingOwnerPlanetPosition;
		tgtPos.y = 0;
		tgtPos.Normalize();
		tgtPos *= pLandRadius;
		

		tgtPos += buildingOwnerPlanetPosition;
		

		return tgtPos;
	}

	private List<Vector3> CalculateProjectilePositions(int _amount)
	{
		//randomize few spawn points, start from the building
		List<Vector3> _tempProjectilePositions = new List<Vector3>();
		_tempProjectilePositions.Add(m_bulletPosition);

		//the weird kind of Vector3(-1f| 0 | -1f)
		Vector3 _tmpPos = new Vector3();

		// Adds amount minus 1 extra points; with amount 0 or 1 only the aimed position is
		// returned.
		for (int i = _amount; i > 1; i--)
		{
			_tmpPos.x = UnityEngine.Random.Range(-1f, 1f);
			_tmpPos.y = 0;
			_tmpPos.z = UnityEngine.Random.Range(-1f, 1f);
			Debug.Log("_tmpPos: " + _tmpPos.ToString());
			// Each extra point is 25 units behind the aimed position, against the shot direction,
			// and 5 units to the side in a random flat direction.
			_tmpPos = m_bulletPosition - (ShootingDirection.normalized * 25) + _tmpPos.normalized * 5;
			_tempProjectilePositions.Add(_tmpPos);

		}

		return _tempProjectilePositions;
	}

}
