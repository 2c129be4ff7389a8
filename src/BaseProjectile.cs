/*
 * Gives every fired projectile its shared state and behaviour. Stats come from a
 * ProjectileValueNode through the protected setProjectileValues helper. Network identity, origin
 * planet and starting velocity come from SetProjectileValues. After that, ProjectileUpdate moves a
 * live, active projectile each step by summing gravity from every planet except its origin.
 * Collision detection stays off from Awake until half a second of flight has passed.
 * ResolveCollision, Explode, hitBuilding and the event-log helpers are hooks for subtypes: they
 * report hits, spawn effects at the impact point and tell both attacker and defender what
 * happened.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Interplanetary;

public class BaseProjectile : MonoBehaviour
{
    /// <summary>
    /// Set in setProjectileValues after the random jitter is applied, so Move measures elapsed
    /// flight from the real starting value.
    /// </summary>
    public float FlightDurationAtStart { get; set; }
	public string name;
    public string id;
    public int icon;
    /// <summary>
    /// Counts down by deltaTime in every Move call; starts as the configured flight_duration plus a
    /// random offset in [-2, 2].
    /// </summary>
    public float FlightDuration;
    public int Hitpoints;
    public int Visibility;
	public bool Targeting;
	public bool Fallout;
	public int Fallout_radius;
	public float Duration;
    public int Damage; // How much damage the shot makes against buildings on a planet
    public int DamageToPopulation; // how much the shot damage population on planet
    public int Radius;
    public float Accuracy;     // Accuracy left to distance accuracy is 1:100. aka 50 accuracy = 0,5% missrate
	public float Mass;
    public float Min_angle;
    public float Max_angle;
	public float Min_velocity;
    public float Max_velocity;
    public SurfaceTargetingData SurfaceTarget { get; private set; }
	public string Parent_type;
	public string Child_type;
    public int Projectile_amount;
	protected const float m_gravConst = 0.001f;
	/// <summary>
	/// Seconds of elapsed flight before collisions are switched on. For example, with
	/// FlightDurationAtStart 10, once Move has reduced FlightDuration to 9.4 the difference is 0.6
	/// &gt; 0.5, so setPhysics(true) runs.
	/// </summary>
	protected const float m_physicsActivationTimer = 0.5f;
	/// <summary>
	/// Refetched from the solar system at the start of every Move, so planets added or removed are
	/// picked up on the next step.
	/// </summary>
	protected List<GameObject> m_planetList;
	/// <summary>
	/// Sum of gravitational pulls for the current step only; Move zeroes it before summing.
	/// </summary>
	protected Vector3 m_force;
	protected Vector3 m_direction;
    /// <summary>
    /// Multiplier applied to the summed force before it is added to Velocity; read from
    /// projectileValues.Speed.
    /// </summary>
    protected float m_speed;
	/// <summary>
	/// Displacement added to the position on every Move call; it is not scaled by deltaTime.
	/// </summary>
	protected Vector3 Velocity;
	public float SeekingRange;
	public bool LockedOnTarget { get; set; }
	public GameObject TargetedObject;
    public GameObject Explosion;
    public GameObject SplitExplosion;
    public GameObject ForceFieldExplosionPrefab;
    public GameObject KineticExplosionPrefab;
	public GameObject SmokePrefab;
    public GameObject SpaceExplosion;
    public GameObject WaterExplosion;
	public bool Active { get; set; }
	/// <summary>
	/// Starts as SPACE in Awake; subtypes may change it through the protected setter.
	/// </summary>
	public ExplosionType DeathExplosion { get; protected set; } 
	public bool IsAlive { get; protected set; }
    /// <summary>
    /// Created empty in Awake and only appended to by setProjectileValues, so calling that helper
    /// twice lists each defence type twice.
    /// </summary>
    public List<BuildingType> InterceptingDefences;

    public GameObject SubprojectilePrefab;

    /// <summary>
    /// The four identifiers are assigned only in SetProjectileValues and keep their defaults until
    /// then.
    /// </summary>
    public Identifier OriginOwnerNetworkID { get; private set; }
    public Identifier OriginWeaponNetworkID { get; private set; }
    public Identifier OriginPlanetNetworkID { get; private set; }
    public Identifier ProjectileNetworkID { get; private set; }

    /// <summary>
    /// Owner of the player planet whose ID matches OriginPlanetNetworkID. It stays null when no
    /// planet matches, and then the event helpers skip every attacker-side message.
    /// </summary>
    private PlayerData m_weaponOwnerPlayer;
	
    protected GameObject m_weaponOriginBuilding;

    // Can be used to force particles to be disabled or enabled. disabled will give a slight increas in fps.
    protected bool playParticles;

    // Event triggered when a projectile hits a building.
    private event BuildingDamageHandler OnBuildingHit;
    /// <summary>
    /// Public wrapper around the private OnBuildingHit event, so outside code can only subscribe or
    /// unsubscribe; hitBuilding is what raises it.
    /// </summary>
    public event BuildingDamageHandler BuildingHit
    {
        add
        {
            OnBuildingHit += value;
        }
        remove
        {
            OnBuildingHit -= value;
        }
    }


	/// <summary>
	/// Resets motion, targeting and activity state, creates the defence list and turns physics off.
	/// Active stays false here, so nothing moves until something else sets it.
	/// </summary>
	virtual public void Awake()
	{
		Velocity = Vector3.zero;
		LockedOnTarget = false;
        InterceptingDefences = new List<BuildingType>();
		Active = false;
		DeathExplosion = ExplosionType.SPACE;
		
		// projectiles are only simulated when coming out of weapons
		// turn off physics on all projectiles before ability to start simulation, optimizes game so we dont simulate projectiles that havent fired yet.
		// also fixes bug where projectiles would hit inself because velocity and frame update wasnt sync
		setPhysics(false);
	}
	
	/// <summary>
	/// Toggles both Rigidbody.detectCollisions and SphereCollider.enabled together; either
	/// component may be absent, and a missing one is skipped.
	/// </summary>
	protected void setPhysics(bool physicsActive)
	{
		Rigidbody projectileBody = gameObject.GetComponent<Rigidbody>();
		if(projectileBody != null)	
		{
			projectileBody.detectCollisions = physicsActive;
		}
		
        SphereCollider projectileCollider = gameObject.GetComponent<SphereCollider>();
        if(projectileCollider != null)
        {
            projectileCollider.enabled = physicsActive;
        }

	}

    /// <summary>
    /// Unity runs Start after Awake, before the object's first frame update. ProjectileUpdate does
    /// nothing until IsAlive and Active are both true.
    /// </summary>
    void Start()
    {
        IsAlive = true;
    }
	
	/// <summary>
	/// Requires a GameObject carrying BuildingWeaponSystemScript. Any other object is replaced by a
	/// fallback object at the world origin. Stats are then read for each player whose home planet
	/// ID equals the weapon's owner ID, so with several matches GetProjectileValues runs more than
	/// once.
	/// </summary>
	public void setupProjectile(GameObject _weapon)
	{
        if (_weapon.GetComponent<BuildingWeaponSystemScript>() != null)
        {
            m_weaponOriginBuilding = _weapon;
        }
        else
        {
            Debug.LogError("Setup projectile failed, input GameObject: " + _weapon.name + " is not a weapon building.");
            Debug.LogError("Reseting m_weaponOriginBuilding to empty GameObject to prevent crashing. Will screw up laser origin!");

            // sets id that has no planet to prevent crash.
            m_weaponOriginBuilding = (GameObject)Instantiate(new GameObject("ErrorFallback"), Vector3.zero, Quaternion.identity);
        }

        for(int i = 0; i < GameManager.GetCurrentGameManager.GetAllPlayers().Count; i++)
        {
            if (_weapon.GetComponent<BuildingWeaponSystemScript>() != null && _weapon.GetComponent<BuildingWeaponSystemScript>().GetOwnerID() == GameManager.GetCurrentGameManager.GetAllPlayers()[i].GetPlayerHomePlanetID())
            {
                GetProjectileValues(GameManager.GetCurrentGameManager.GetAllPlayers()[i]);
            }
        }
	}

    /// <summary>
    /// Matches players on OriginPlanetNetworkID, so SetProjectileValues must have run first or the
    /// comparison uses the default identifier.
    /// </summary>
    public void setupProjectile(Identifier playerNetworkId)
    {
        for (int i = 0; i < GameManager.GetCurrentGameManager.GetAllPlayers().Count; i++)
        {
            if (OriginPlanetNetworkID == GameManager.GetCurrentGameManager.GetAllPlayers()[i].PlayerNetworkID)
            {
                GetProjectileValues(GameManager.GetCurrentGameManager.GetAllPlayers()[i]);
            }
        }
    }

	/// <summary>
	/// Virtual per-step entry point; the base version only moves, and only when the projectile is
	/// both alive and active.
	/// </summary>
	public virtual void ProjectileUpdate(float deltaTime)
	{
		if(IsAlive && Active)
		{
            Move(deltaTime);
		}
	}

	/// <summary>
	/// Stuff that actually resets on procesing routes, cant have all things. ie where are they heading to.
	/// </summary>
	/// <param name="previousActionPhaseLength"></param>
	public virtual void ProjectileRouteReset(float previousActionPhaseLength)
	{

	}

	/// <summary>
	/// Sums gravity from all planets except the origin into m_force, adds m_force * m_speed to
	/// Velocity, then adds Velocity to the position. It also decrements FlightDuration and enables
	/// collisions once more than m_physicsActivationTimer seconds have elapsed.
	/// </summary>
	public virtual void Move(float deltaTime)
	{
        m_planetList = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetPlanetList();
		//  have to reset so force wont increase forever depending on routes.
		m_force = Vector3.zero;
		
		for(int i = 0; i < m_planetList.Count; i++)
		{
			CelestialBody planet = m_planetList[i].GetComponent<CelestialBody>();
            // The planet whose network ID equals OriginPlanetNetworkID contributes no force.
            if (planet.GetComponent<CelestialBody>().PlanetNetworkID != OriginPlanetNetworkID)
            {
                m_force += CalculatePhysics.countGravitationalForce(planet.transform.position, planet.PlanetMass, this.transform.position, Mass);
            }
		}

		// For example, a summed force of (0, 0.02, 0) with m_speed 5 adds 0.1 to Velocity.y.
		// Because neither step uses deltaTime, the path depends on how many times Move is called,
		// not on elapsed time.
		Velocity += m_force * m_speed;
		transform.position += Velocity;
		FlightDuration -= deltaTime;

		// Once true this stays true, so setPhysics(true) is called again on every later step.
		if(FlightDurationAtStart - FlightDuration > m_physicsActivationTimer)
			
		{
			setPhysics(true);
		}
    }

    /// <summary>
    /// Virtual so subtypes can run a prediction or simulation step that differs from the live
    /// update; the base just moves.
    /// </summary>
    public virtual void SimulateMovement(float deltaTime)
    {
        Move(deltaTime);
    }

    public virtual void TimeProjectileUpdate(float deltaTime)
	{
		Move(deltaTime);
	}

    /// <summary>
    /// Assigns identity, velocity and surface target, then looks up the weapon owner. Scanning all
    /// player planets, the last planet matching OriginPlanetNetworkID decides m_weaponOwnerPlayer.
    /// </summary>
    public void SetProjectileValues(Vector3 _velocity, bool _isAlive, Identifier ownerNetworkId, Identifier weaponNetworkId, Identifier originPlanetNetworkId, Identifier projectileNetworkId, SurfaceTargetingData surfaceTarget)

	{
		Velocity = _velocity;
		IsAlive = _isAlive;
        OriginOwnerNetworkID = ownerNetworkId;
        OriginWeaponNetworkID = weaponNetworkId;
        OriginPlanetNetworkID = originPlanetNetworkId;
        ProjectileNetworkID = projectileNetworkId;
        SurfaceTarget = surfaceTarget;

        for(int i = 0; i < GameManager.GetCurrentGameManager.GetAllPlayerPlanets().Count; i++)
        {
            if (OriginPlanetNetworkID == GameManager.GetCurrentGameManager.GetAllPlayerPlanets()[i].GetComponent<CelestialBody>().PlanetNetworkID)
            {
                m_weaponOwnerPlayer = GameManager.GetCurrentGameManager.GetAllPlayerPlanets()[i].GetComponent<CelestialBody>().GetSetPlanetOwner;
            }
        }
		
	}
	public Vector3 GetVelocity()
	{
		return Velocity;
	}
    /// <summary>
    /// Sets the velocity of projectile. Used for split projectile needed when splitting
    /// takes place in fartherst position so its explosion isnt aligned with nova, only used for split projectiles.
    /// </summary>
    public void SetVelocity(Vector3 _velocity)
    {
        Velocity = _velocity;
    }

	/// <summary>
	/// Base version only warns; a projectile subtype must override it to load its stats.
	/// </summary>
	public virtual void GetProjectileValues(PlayerData _projectileOwner)
	{
		Debug.LogWarning("No projectile subtype. Cannot read projectilevalues.");
	}
	
	/// <summary>
	/// pre reads weapon values.
	/// </summary>
	/// <param name="_projectileOwner"></param>
	public virtual void PreReadProjectileValues(PlayerData _projectileOwner)
    {
        Debug.LogWarning("No projectile subtype. Cannot read projectilevalues.");
	}
    
    /// <summary>
    /// Needs a ParticleSystem on this object. Pause freezes particles where they are rather than
    /// clearing them as Stop would.
    /// </summary>
    public void SetParticlesOn(bool _playParticles)
    {
        if (_playParticles)
        {
            gameObject.GetComponent<ParticleSystem>().Play();
        }
        else
        {
            gameObject.GetComponent<ParticleSystem>().Pause();
        }
    }
    
    /// <summary>
    /// Raises BuildingHit with the building's owner ID, building ID and damage; with no subscribers
    /// nothing happens.
    /// </summary>
    protected void hitBuilding(BaseBuilding building, int damageAmount)
    {
        if (OnBuildingHit != null)
        {
            // If we have any subscribers send out the event!
            OnBuildingHit(building.OwnerNetworkId, building.BuildingNetworkId, damageAmount);
        }

    }

    /// <summary>
    /// Base version only reports the collider's GameObject through the out parameter (null for a
    /// null collider). It returns a SubprojectileSplit with float.MinValue, an empty subprojectile
    /// list and an identifier built from "NONE".
    /// </summary>
    public virtual SubprojectileSplit ResolveCollision(Collider collider, out GameObject hitObject)
    {
        // Associate the object we hit with this projectile. This way, we can find
        // out what we hit in our CollisionHandler without having to resolve the hit here,
        // which is something that might change in input from (host) client
        if (collider != null)
        {
            hitObject = collider.gameObject;
        }
        else
        {
            hitObject = null;
        }

        return new SubprojectileSplit(float.MinValue, new List<SubprojectileData>(), new Identifier("NONE"));
	}

    /// <summary>
    /// Linear falloff. For example, base 100 at distance 25 in radius 100 gives 100 - 100 * 0.25 =
    /// 75. A distance beyond the radius gives a negative value, and a radius of 0 yields an
    /// infinite or NaN result.
    /// </summary>
    protected float calculateDamageFalloff(float baseDamage, float distanceFromExplosion, float explosionRadius)
    {
        return baseDamage - baseDamage * (distanceFromExplosion / explosionRadius);
    }

    /// <summary>
    /// Copies every stat from the value node onto this projectile. It jitters flight time, forces
    /// Projectile_amount to at least 1 and converts intercepting-defence file IDs to BuildingType
    /// values.
    /// </summary>
    protected void setProjectileValues(ProjectileValueNode projectileValues)
    {
        name = projectileValues.name;
        id = projectileValues.id;
        icon = projectileValues.icon;
        FlightDuration = projectileValues.flight_duration;
        // Random.Range with floats includes both ends, so a configured 10 becomes anything from 8
        // to 12.
        FlightDuration += UnityEngine.Random.Range(-2.0f, 2.0f);
        FlightDurationAtStart = FlightDuration;
        Hitpoints = projectileValues.Hitpoints;
        Visibility = projectileValues.Visibility;
        Targeting = projectileValues.Targeting;
        Fallout = projectileValues.Fallout;
        Fallout_radius = projectileValues.Fallout_radius;
        Duration = projectileValues.Duration;
        Damage = projectileValues.Damage;
        DamageToPopulation = projectileValues.DamageToPopulation;
        Radius = projectileValues.Radius;
        Accuracy = projectileValues.Accuracy;
        Mass = projectileValues.Mass;
        Min_angle = projectileValues.Min_angle;
        Max_angle = projectileValues.Max_angle;
        Min_velocity = projectileValues.Min_velocity;
        Max_velocity = projectileValues.Max_velocity;
        m_speed = projectileValues.Speed;
        Parent_type = projectileValues.Parent_type;
        Child_type = projectileValues.Child_type;
        SeekingRange = projectileValues.SeekingRage;
        Projectile_amount = projectileValues.Projectile_amount;


        if(Projectile_amount < 1)
        {
            Projectile_amount = 1;
        }


        foreach (string fileId in projectileValues.InterceptingDefenceTypes)
        {
            // An ID that matches no BuildingType comes back as MINE_WATER rather than failing.
            BuildingType type = BuildingTypeExtension.GetTypeFromFileID(fileId);
            this.InterceptingDefences.Add(type);
        }
    }

    /// <summary>
    /// Places the effect on the planet surface when a planet is given, otherwise at the projectile.
    /// It then instantiates the prefab for the explosion type, plays its sound and schedules
    /// destruction after the particle duration. It returns the main explosion object, or null when
    /// that prefab is unset; smoke and water effects are not returned.
    /// </summary>
    public virtual GameObject Explode(CelestialBody hitPlanet, ExplosionType explosionType,bool parentToPlanet)
	{
        GameObject explosion = null;
        Vector3 explosionDifference = Vector3.zero;
        Vector3 newRotation = Vector3.zero;
        if (hitPlanet != null)
        {
            // Projects the projectile onto the sphere of the planet's Radius. For a planet at the
            // origin with Radius 5 and a projectile at (0, 10, 0), the effect sits at (0, 5, 0)
            // and faces outward along (0, 5, 0).
            explosionDifference = hitPlanet.transform.position + Vector3.Normalize(gameObject.transform.position - hitPlanet.transform.position) * hitPlanet.Radius;
            newRotation = explosionDifference - hitPlanet.transform.position;
        }
        else
        {
            explosionDifference = gameObject.transform.position;
            // Without a planet, the projectile's world position vector itself is used as the
            // facing direction.
            newRotation = gameObject.transform.position;
        }

		switch(explosionType)
		{
			case ExplosionType.SPACE:
                if (SpaceExplosion != null)
                {
                    explosion = (GameObject)Instantiate(SpaceExplosion, explosionDifference, Quaternion.identity);
                    SoundManager.GetCurrentSoundManager().PlayWeaponHitSound(SoundManager.WeaponHit.basic_explosion, explosion);
                    // The prefab root must carry a ParticleSystem, whose duration sets the
                    // lifetime.
                    Destroy(explosion, explosion.GetComponent<ParticleSystem>().duration);
                    // parentToPlanet requires a non-null hitPlanet in every case.
                    if (parentToPlanet)
                    {
                        explosion.transform.parent = hitPlanet.transform; //create it as a child.
                    }
                    explosion.transform.forward = newRotation;
                }
                break;
			case ExplosionType.DEFAULT:
                if(Explosion != null)
                {
                    explosion = (GameObject)Instantiate(Explosion, explosionDifference, Quaternion.identity);
                    SoundManager.GetCurrentSoundManager().PlayWeaponHitSound(SoundManager.WeaponHit.basic_explosion, explosion);
                    Destroy(explosion, explosion.GetComponent<ParticleSystem>().duration);
                    if (parentToPlanet)
                    {
                        explosion.transform.parent = hitPlanet.transform; //create it as a child.
                    }
                    explosion.transform.forward = newRotation;
                }

                if(SmokePrefab != null)
                {
                    GameObject smokeExplosion = (GameObject)Instantiate(SmokePrefab, explosionDifference, Quaternion.identity);
                    Destroy(smokeExplosion, smokeExplosion.GetComponent<ParticleSystem>().duration);
                    if(parentToPlanet)
                    {
                        smokeExplosion.transform.parent = hitPlanet.transform;
                    }
                    smokeExplosion.transform.forward = newRotation;
                }
				break;

            // This case dereferences hitPlanet for the atmosphere check, so it needs a planet even
            // when parentToPlanet is false.
            case ExplosionType.PLANET:
                // planet explosion fx
                if (Explosion != null)
                {
                    explosion = (GameObject)Instantiate(Explosion, explosionDifference, Quaternion.identity);
                    SoundManager.GetCurrentSoundManager().PlayWeaponHitSound(SoundManager.WeaponHit.surface_hit, explosion);
                    Destroy(explosion, explosion.GetComponent<ParticleSystem>().duration);
                    if (parentToPlanet)
                    {
                        explosion.transform.parent = hitPlanet.transform; //create it as a child.
                    }
                    explosion.transform.forward = newRotation;
                }

                // If the planet we hit has an atmosphere
                if(hitPlanet.gameObject.GetComponent<SGT_Planet>() != null)
                {
                    GameObject smokeExplosion = null;
                    if (SmokePrefab != null)
                    {
                        smokeExplosion = (GameObject)Instantiate(SmokePrefab, explosionDifference, Quaternion.identity);
                        Destroy(smokeExplosion, smokeExplosion.GetComponent<ParticleSystem>().duration);
                        if (parentToPlanet)
                        {
                            smokeExplosion.transform.parent = hitPlanet.transform;
                        }
                        smokeExplosion.transform.forward = newRotation;
                    }

                    // Decals are attempted only when the planet has a DecalController and a smoke
                    // effect was actually spawned.
                    if (hitPlanet.GetComponent<DecalController>() != null && smokeExplosion != null)
                    {
                        bool foundParticle = false;

                        DecalData decal;
                        if(this.gameObject.GetComponent<DecalData>() != null)
                        {

                            decal = this.gameObject.GetComponent<DecalData>();
                        }
                        else
                        {
                            Debug.LogError(name + " tried to create decals without DecalData component. Aborting decal creation");
                            // This break leaves the whole switch, so the smoke effect stays and no
                            // crater or water check happens.
                            break;
                        }
                        
                        if (smokeExplosion != null && foundParticle == false)
                        {
                            // Tries to create a small decal on the particle if we hit land/ice
                            if (hitPlanet.GetComponent<DecalController>().CreateCraterDecal(smokeExplosion, decal) ==  false)
                            {
                                // On the off chance our position is water, destroy the dust explosion and create a water explosion
                                // and create a decal on neither.
                                Destroy(smokeExplosion);
                                // With no WaterExplosion prefab, the dust is destroyed and no
                                // replacement effect appears.
                                if (WaterExplosion != null)
                                {
                                    smokeExplosion = (GameObject)Instantiate(WaterExplosion, explosionDifference, Quaternion.identity);
                                    Destroy(smokeExplosion, smokeExplosion.GetComponent<ParticleSystem>().duration);
                                    if (parentToPlanet)
                                    {
                                        smokeExplosion.transform.parent = hitPlanet.transform;
                                    }
                                    smokeExplosion.transform.forward = newRotation;
                                }
                            }

                            foundParticle = true;
                        }
                    }
                }

                break;

            case ExplosionType.FORCE_FIELD:
                if (ForceFieldExplosionPrefab != null)
                {
                    explosion = (GameObject)Instantiate(ForceFieldExplosionPrefab, explosionDifference, Quaternion.identity);
                    SoundManager.GetCurrentSoundManager().PlayDefenceSounds(SoundManager.DefenceEvents.shield_defence, explosion);
                    Destroy(explosion, explosion.GetComponent<ParticleSystem>().duration);
                    if (parentToPlanet)
                    {
                        explosion.transform.parent = hitPlanet.transform; //create it as a child.
                    }
                    explosion.transform.forward = newRotation;
                }
                break;
            case ExplosionType.KINETIC_DEFENCE:
                if (KineticExplosionPrefab != null)
                {
                    explosion = (GameObject)Instantiate(KineticExplosionPrefab, explosionDifference, Quaternion.identity);
                    SoundManager.GetCurrentSoundManager().PlayDefenceSounds(SoundManager.DefenceEvents.kinetic_defence, explosion);
                    Destroy(explosion, explosion.GetComponent<ParticleSystem>().duration);
                    if (parentToPlanet)
                    {
                        explosion.transform.parent = hitPlanet.transform; //create it as a child.
                    }
                    explosion.transform.forward = newRotation;
                }
                break;
            case ExplosionType.SPLIT:
                if (SplitExplosion != null)
                {
                    explosion = (GameObject)Instantiate(SplitExplosion, explosionDifference, Quaternion.identity);
                    SoundManager.GetCurrentSoundManager().PlayWeaponHitSound(SoundManager.WeaponHit.basic_explosion, explosion);
                    Destroy(explosion, explosion.GetComponent<ParticleSystem>().duration);
                    if (parentToPlanet)
                    {
                        explosion.transform.parent = hitPlanet.transform; //create it as a child.
                    }
                    explosion.transform.forward = newRotation;
                }

                break;
		}
        return explosion;
    }

    /// <summary>
    /// Always writes a positive camera event for the owner of the defence's planet. The attacker
    /// gets a negative info event only when m_weaponOwnerPlayer is known.
    /// </summary>
    protected void SendDefenceEvents(BaseBuilding _defence)
    {
        // Event log about success
        _defence.GetComponent<BaseBuilding>().GetBuildingOwnerPlanet().GetComponent<CelestialBody>().GetSetPlanetOwner.GetPlayerEventLogManager().AddCameraEvent(
                EventLog_BaseEvent.EventSubCategory.Defence, 2,
                _defence.name + " intercepted ",
                "Our " + _defence.name + " intercepted enemy " + this.name + " attack",
                EventLog_BaseEvent.EventIconType.morale_Positive_event, 
                Color.green, _defence.gameObject);

        if(m_weaponOwnerPlayer != null)
        {
            m_weaponOwnerPlayer.GetPlayerEventLogManager().AddInfoEvent(EventLog_BaseEvent.EventSubCategory.Defence, 2,
                    this.name + " intercepted by " + _defence.name,
                    "Our attack by " + this.name + " was intercepted by enemy " + _defence.name,
                    EventLog_BaseEvent.EventIconType.morale_Negative_event,
                    Color.red);
        }
    }

    /// <summary>
    /// Sends nothing when the weapon owner is unknown. City hits report the damage as millions of
    /// citizens, other non-ruin buildings report damage points, and ruins only produce a debug log.
    /// </summary>
    protected void SendAttackEvents(BaseBuilding _building, int _damage)
    {
        if(m_weaponOwnerPlayer != null)
        {
            if(_building.GetComponent<BuildingCityScript>() != null)
            {
                m_weaponOwnerPlayer.GetPlayerEventLogManager().AddInfoEvent(EventLog_BaseEvent.EventSubCategory.Attack, 2,
                    this.name + " hit enemy " + _building.name,
                    "Our " + this.name + " hit enemy " + _building.name + "\nApproximately " + _damage + ",000,000 enemy citizens died", 
                    EventLog_BaseEvent.EventIconType.enemy_TakingDamage_event,
                    Color.green);
            }
            else if(_building.GetComponent<BuildingRuins>() == null)
            {
                m_weaponOwnerPlayer.GetPlayerEventLogManager().AddInfoEvent(EventLog_BaseEvent.EventSubCategory.Attack, 2,
                    this.name + " hit enemy " + _building.name,
                    "Our " + this.name + " hit enemy " + _building.name + " for " + _damage + " points of damage",
                    EventLog_BaseEvent.EventIconType.enemy_TakingDamage_event,
                    Color.green);
            }
            else
            {
                Debug.Log("hit ruins, dont bother with events, Also remove this if it ever triggers");
            }
        }
               
    }

    /// <summary>
    /// Returns a new list with kinetic defences first, then force fields, each group keeping input
    /// order. Buildings with neither component are dropped, and one with both appears twice. The
    /// Unity object-to-bool conversion tests whether the component exists.
    /// </summary>
    protected List<BuildingDefenceSystemScript> arrangeDefenses(List<BuildingDefenceSystemScript> _buildings)
    {
        List<BuildingDefenceSystemScript> buildings = new List<BuildingDefenceSystemScript>();

        for (int i = 0; i < _buildings.Count; i++)
        {
            if (_buildings[i].gameObject.GetComponent<BuildingKineticDefenceScript>())
            {
                buildings.Add(_buildings[i]);
            }
        }
        
        for (int i = 0; i < _buildings.Count; i++)
        {
            if (_buildings[i].gameObject.GetComponent<BuildingForceFieldScript>())
            {
                buildings.Add(_buildings[i]);
            }
        }

        return buildings;
    }
}
