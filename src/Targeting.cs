/*
 * Aims a selected weapon building through a state machine that advances one step per
 * TargetingController call. SetActiveWeapon picks a targeting style from the building type and
 * reads velocity limits from the weapon's projectile prefab. Each weapon style starts in
 * CalculateTrajectory, which turns the mouse point on the y=0 plane into a launch velocity and
 * steps it under the gravity of planets the player does not own. The path stops at the first ray
 * hit, and the line mesh is redrawn. Missiles then pick a planet by click and a surface spot with
 * a crosshair, while lasers take the planet their path hits and pick a surface spot in the
 * intelligence view. Results go to the weapon's BuildingWeaponSystemScript, and cleanUpTargeting
 * resets the shared flags so the next weapon starts again in the mouse phase.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;


/// <summary>
/// Holds the targeting state for one weapon at a time; each field below is shared by the phase
/// methods and is reset by cleanUpTargeting.
/// </summary>
public class Targeting{
    /// <summary>
    /// The value empty marks that no weapon is being aimed; cleanUpTargeting sets it, and
    /// TargetingController sends it to its default branch.
    /// </summary>
    private enum m_targetingStyles{railgun, missile, laser, super_railgun, super_missile, super_laser, empty};
    private m_targetingStyles m_activeTargetingStyle;

	private WeaponPowerBarScript m_weaponTargetingPowerBar;
	
	/// <summary>
	/// These starting limits are replaced in SetActiveWeapon by the projectile's Min_velocity and
	/// Max_velocity, and mouseTargeting clamps the power into them.
	/// </summary>
	private float m_minShootingPower = 3.0f;
	private float m_maxShootingPower = 40.0f;
	private float m_shootingPower;
	
	/// <summary>
	/// Clamp range for the mouse angle; Atan2 already returns -180..180, so with these values the
	/// clamp changes nothing.
	/// </summary>
	private float m_minShootingAngle = -180.0f;
	private float m_maxShootingAngle = 180.0f;
	private float m_shootingAngle;
	private float m_shootingRadius = 180.0f;
	/// <summary>
	/// The camera distance divided by this gives m_shootingPowerScaling, so at camera distance 320
	/// the divisor is 10.
	/// </summary>
	private float m_shootingScaler = 32.0f;	
	
	private float m_distance;
	
	private float m_shootingPowerScaling;
	
	private float m_bulletMass;
	
	private float m_shootingDelay;
	
	/// <summary>
	/// Set once the player confirms the path; the missile and laser styles use it to move on to
	/// their later phases.
	/// </summary>
	private bool m_trajectoryTargetingComplete = false;
	private bool m_surfaceTargeted = false;
	/// <summary>
	/// True only for the laser styles, so surfaceTargeting also requires a clear line from
	/// m_losOriginForSurfaceTarget.
	/// </summary>
	private bool m_surfaceTargetRequiresLoS = false;
	private bool m_colliding = false;
    /// <summary>
    /// Forces CalculateTrajectory to rebuild the path even when the mouse aim point did not move.
    /// </summary>
    private bool m_updateRequired = false;
    

    private Vector3 m_shootingDirection;
	private Vector3 m_outputPosition;
	/// <summary>
	/// Aim point used for the last rebuild; the path is recomputed only when m_outputPosition
	/// differs from it or m_updateRequired is set.
	/// </summary>
	private Vector3 m_outputPosition_old;
	private Vector3 m_planetDirection;
	private Vector3 m_velocity;
	private Vector3 m_force;
	private Vector3 m_vectorToList;
	private Vector3 m_losOriginForSurfaceTarget;
	/// <summary>
	/// A camera ray meets this plane through the origin at y=0, and that point is the mouse aim
	/// point.
	/// </summary>
	Plane zeroPlane=new Plane(-Vector3.up,new Vector3(0,0,0)); 

	/// <summary>
	/// Number of simulation steps, so a path has at most 801 points (the start plus one per step).
	/// </summary>
	private int m_trajectoryDistance = 800;
	private float m_trajectoryLineWidth = 1.5f;
	/// <summary>
	/// The live aiming line uses 3 sides; setMouseTargetingValues rebuilds the confirmed line with
	/// m_trajectoryLineSides.
	/// </summary>
	private int m_aimingLineSides = 3;
	private int m_trajectoryLineSides = 20;
	
	private List<Vector3> m_trajectoryList;
	private List<GameObject> m_planetList;
	
	/// <summary>
	/// True during the mouse phase; setMouseTargetingValues clears it once the path is confirmed,
	/// so the confirm check cannot fire again.
	/// </summary>
	private bool m_targetingWithMouse = true;
	
	private GameObject m_targetingWeapon=null;
	private GameObject m_targetPlanet=null;

	private GameObject m_crossHair=null;

    /// <summary>
    /// cleanUpTargeting does not reset these two, so planetTargeting can reuse the last missile
    /// target in a later session.
    /// </summary>
    private SurfaceTargetingData m_lastSurfaceTargetingData = null;
    private GameObject m_lastTargetPlanet = null;

    private RaycastHit rayHit = new RaycastHit();
    private Ray ray;

    /// <summary>
    /// Starts a targeting session for a weapon building and sets the style, the velocity limits and
    /// the line-of-sight origin.
    /// </summary>
    public void SetActiveWeapon(GameObject _weapon) {
        // Weapon values are cleared before cleanUpTargeting, because that call sets
        // m_targetingWeapon to null and the old weapon could no longer be reached.
        cleanUpWeaponValues();
        cleanUpTargeting();

        m_weaponTargetingPowerBar = GUI_Manager.GetInstance().GetTargetingPowerBar();
        if (m_weaponTargetingPowerBar != null && _weapon != null) {
            m_weaponTargetingPowerBar.InitWeaponbarContent(_weapon, _weapon.GetComponent<BaseBuilding>().name);
        }
		
        m_targetingWeapon = _weapon;
        if (_weapon != null) {
            // The velocity limits are read only after PreReadProjectileValues has been given the
            // active player.
            BaseProjectile baseProj = _weapon.GetComponent<BuildingWeaponSystemScript>().ProjectilePreFab.GetComponent<BaseProjectile>();
            baseProj.PreReadProjectileValues(GameManager.GetCurrentGameManager.GetActivePlayer());
            m_minShootingPower = baseProj.Min_velocity;
            m_maxShootingPower = baseProj.Max_velocity;
        }
        		
		// cleanUpTargeting has just set the style to empty, so a building type not listed here
		// leaves it empty; TargetingController then shows "Targeting aborted" on each call.
		if(_weapon.GetComponent<BaseBuilding>().BuildingType==BuildingType.WEAPON_RAILGUN){m_activeTargetingStyle = m_targetingStyles.railgun;}
		else if(_weapon.GetComponent<BaseBuilding>().BuildingType==BuildingType.WEAPON_MISSILE){m_activeTargetingStyle = m_targetingStyles.missile;}
		else if(_weapon.GetComponent<BaseBuilding>().BuildingType==BuildingType.WEAPON_LASER){
			m_activeTargetingStyle = m_targetingStyles.laser;
			m_surfaceTargetRequiresLoS=true;
			// Starting line-of-sight origin at the weapon; setMouseTargetingValues later moves it
			// to the first trajectory point.
			m_losOriginForSurfaceTarget=_weapon.GetComponent<BuildingWeaponSystemScript>().GetWeaponTargetingPosition();
		}else if(_weapon.GetComponent<BaseBuilding>().BuildingType==BuildingType.WEAPON_SUPER_LASER){
			m_activeTargetingStyle = m_targetingStyles.super_laser;
			m_surfaceTargetRequiresLoS=true;
			m_losOriginForSurfaceTarget=_weapon.GetComponent<BuildingWeaponSystemScript>().GetWeaponTargetingPosition();
		}else if(_weapon.GetComponent<BaseBuilding>().BuildingType==BuildingType.WEAPON_SUPER_MISSILE){m_activeTargetingStyle = m_targetingStyles.super_missile;}
		else if(_weapon.GetComponent<BaseBuilding>().BuildingType==BuildingType.WEAPON_SUPER_RAILGUN){m_activeTargetingStyle = m_targetingStyles.super_railgun;}
		_weapon.GetComponent<BuildingWeaponSystemScript>().TargetingStarted();
        // A multiplier of 1 makes the mouse distance map to power without extra scaling.
        _velocityMultiplier = 1.0f;
        m_targetingWithMouse = true;
	}

	public float GetWeaponMinShootingPower() {
		return m_minShootingPower;
	}

	public float GetWeaponMaxShootingPower() {
		return m_maxShootingPower;
	}
	
    /// <summary>
    /// Advances the active weapon's targeting by one step; it must be called repeatedly, with the
    /// state carried in the fields between calls.
    /// </summary>
    public void TargetingController(PlayerData _activePlayer) {
		
		// Targeting runs only in these three views; the laser styles switch to the intelligence
		// view during their flow, so that view must stay allowed here.
		if(GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView()==ViewManager.GameView.TargetingView||GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView()==ViewManager.GameView.IntelligenceView||GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView()==ViewManager.GameView.ColonyView){
			if((m_targetingWeapon) != null){
                // After a cancel the style is empty, so the switch below falls to the default
                // branch in the same call and also shows "Targeting aborted".
                if (Interplanetary.InputManager.CommandPressed(InputCommand.CANCEL_TARGETING)){

					cleanUpWeaponValues();
					cleanUpTargeting();

					GUI_Manager.GetInstance().ChangeGUIVisibility(true);
					if(GUI_Manager.GetInstance().GetWeaponListSystem()!=null){GUI_Manager.GetInstance().GetWeaponListSystem().UpdateWeaponButtonColors();}
				}
				
				switch(m_activeTargetingStyle){

                // Railguns need only the path, so confirming it finishes targeting in that same
                // call.
                case m_targetingStyles.railgun:
					CalculateTrajectory(_activePlayer);
					if(m_trajectoryTargetingComplete){
						GUI_Manager.GetInstance().ChangeGUIVisibility(true);
						GUI_Manager.GetInstance().GetWeaponListSystem().UpdateWeaponButtonColors();		
						GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Targeting Completed");
                        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.target_confirm);
						
						cleanUpTargeting();
					}
				break;
				
				// Missiles go through one phase per call in this order: path, planet click,
				// surface spot, then finish.
				case m_targetingStyles.missile:
				
					if(!m_trajectoryTargetingComplete){CalculateTrajectory(_activePlayer);}
					else if(m_trajectoryTargetingComplete && m_targetPlanet==null && !m_surfaceTargeted){planetTargeting(_activePlayer);} // rayCastCam to find planet.
					else if(!m_surfaceTargeted){surfaceTargeting();} // display rotating cross on nearby surface
					else {//cleanup and gui updates.
						GUI_Manager.GetInstance().GetWeaponListSystem().UpdateWeaponButtonColors();		
						GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Targeting Completed");
						                      
                        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.target_confirm);
				
						cleanUpTargeting();
				}
				break;

				// Lasers take the planet their path hits instead of a click; these ifs are not
				// chained with else, so several phases can run in one call.
				case m_targetingStyles.laser:
				if(!m_trajectoryTargetingComplete){CalculateTrajectory(_activePlayer);}
				// Only for a player planet owned by someone else, and only before the view has
				// switched: it shows that owner's intelligence view and moves the camera there.
				if(m_trajectoryTargetingComplete && m_targetPlanet != null && !m_surfaceTargeted && GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView()!=ViewManager.GameView.IntelligenceView && m_targetPlanet.GetComponent<PlayerPlanetScript>() != null && m_targetPlanet.GetComponent<PlayerPlanetScript>().HomeOwnerNetworkID != _activePlayer.PlayerNetworkID){
						GameManager.GetCurrentGameManager.CurrentViewManager.ForceIntelViewPlayerChange(m_targetPlanet.GetComponent<CelestialBody>().GetSetPlanetOwner);	
						GameManager.GetCurrentGameManager.CurrentViewManager.MoveToState(ViewManager.GameView.IntelligenceView);
							
						Camera.main.GetComponent<GameCameraScript>().MoveCameraStraightToTarget(m_targetPlanet.transform.position);
							
						// The last path point is where the beam hit, so the camera is placed on
						// that side of the planet; a hit at (0,0,5) on a planet at the origin with
						// orbit distance 50 puts the camera at (0,0,50).
						Vector3 unitDirectionVector=(m_trajectoryList[m_trajectoryList.Count-1]-m_targetPlanet.transform.position).normalized;
						unitDirectionVector*=Camera.main.GetComponent<GameCameraScript>().CameraOrbitDistance;
							
						Camera.main.GetComponent<GameCameraScript>().MoveCameraAndTarget(m_targetPlanet.transform.position+unitDirectionVector,m_targetPlanet.transform.position);
					}
					// Surface picking happens only in the intelligence view, which the block above
					// switches to.
					if(m_trajectoryTargetingComplete && !m_surfaceTargeted && GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView()==ViewManager.GameView.IntelligenceView){surfaceTargeting();}
					// Finishes when a spot is picked, no body was hit, or the hit body has no
					// PlayerPlanetScript; && binds before ||, and the null test comes before the
					// GetComponent test, so a null planet never reaches that call.
					if(m_trajectoryTargetingComplete && m_surfaceTargeted || m_trajectoryTargetingComplete && m_targetPlanet == null || m_trajectoryTargetingComplete && m_targetPlanet.GetComponent<PlayerPlanetScript>()==null){
						// CleanUp Targeting
						if(m_targetPlanet!=null && m_targetPlanet.GetComponent<PlayerPlanetScript>()==null){
							// A body without PlayerPlanetScript is targeted at a zero offset,
							// paired with its forward vector.
							SurfaceTargetingData tmpData=new SurfaceTargetingData(m_targetPlanet.GetComponent<CelestialBody>().PlanetNetworkID,new UnityEngine.Vector3(0,0,0),m_targetPlanet.transform.forward);
                            m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>().SetSurfaceTarget(tmpData);
						}
							
						GUI_Manager.GetInstance().ChangeGUIVisibility(true);
						GUI_Manager.GetInstance().GetWeaponListSystem().UpdateWeaponButtonColors();		
				    
						cleanUpTargeting();
					}
				break;

				// Same flow as the laser, but the condition below has no owner check, so a hit on
				// any player planet switches the view.
				case m_targetingStyles.super_laser:
				if(!m_trajectoryTargetingComplete){CalculateTrajectory(_activePlayer);}
				if(m_trajectoryTargetingComplete && m_targetPlanet != null && !m_surfaceTargeted && GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView()!=ViewManager.GameView.IntelligenceView && m_targetPlanet.GetComponent<PlayerPlanetScript>() != null){
						GameManager.GetCurrentGameManager.CurrentViewManager.ForceIntelViewPlayerChange(m_targetPlanet.GetComponent<CelestialBody>().GetSetPlanetOwner);	
						GameManager.GetCurrentGameManager.CurrentViewManager.MoveToState(ViewManager.GameView.IntelligenceView);
							
						Camera.main.GetComponent<GameCameraScript>().MoveCameraStraightToTarget(m_targetPlanet.transform.position);
							
						Vector3 unitDirectionVector=(m_trajectoryList[m_trajectoryList.Count-1]-m_targetPlanet.transform.position).normalized;
						unitDirectionVector*=Camera.main.GetComponent<GameCameraScript>().CameraOrbitDistance;
							
						Camera.main.GetComponent<GameCameraScript>().MoveCameraAndTarget(m_targetPlanet.transform.position+unitDirectionVector,m_targetPlanet.transform.position);
					}
					if(m_trajectoryTargetingComplete && !m_surfaceTargeted && GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView()==ViewManager.GameView.IntelligenceView){surfaceTargeting();}
					if(m_trajectoryTargetingComplete && m_surfaceTargeted || m_trajectoryTargetingComplete && m_targetPlanet == null || m_trajectoryTargetingComplete && m_targetPlanet.GetComponent<PlayerPlanetScript>()==null){
						// CleanUp Targeting
						if(m_targetPlanet!=null && m_targetPlanet.GetComponent<PlayerPlanetScript>()==null){
							SurfaceTargetingData tmpData=new SurfaceTargetingData(m_targetPlanet.GetComponent<CelestialBody>().PlanetNetworkID,new UnityEngine.Vector3(0,0,0),m_targetPlanet.transform.forward);
                            m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>().SetSurfaceTarget(tmpData);
						}
							
						GUI_Manager.GetInstance().ChangeGUIVisibility(true);
						GUI_Manager.GetInstance().GetWeaponListSystem().UpdateWeaponButtonColors();	
				    
						cleanUpTargeting();
					}
				break;

				// Same phases as the missile, but the last-target shortcut in planetTargeting only
				// works for the plain missile style.
				case m_targetingStyles.super_missile:
					if(!m_trajectoryTargetingComplete){CalculateTrajectory(_activePlayer);}
				    else if(m_trajectoryTargetingComplete && m_targetPlanet==null && !m_surfaceTargeted){planetTargeting(_activePlayer);} // rayCastCam to find planet.
				    else if(!m_surfaceTargeted){surfaceTargeting();} // display rotating cross on nearby surface
				    else {//cleanup and gui updates.
					    GUI_Manager.GetInstance().GetWeaponListSystem().UpdateWeaponButtonColors();		
					    GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Targeting Completed");
						                      
                        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.target_confirm);
				
						cleanUpTargeting();
				}
				break;

				case m_targetingStyles.super_railgun:
					CalculateTrajectory(_activePlayer);
					if(m_trajectoryTargetingComplete){
						GUI_Manager.GetInstance().ChangeGUIVisibility(true);
						GUI_Manager.GetInstance().GetWeaponListSystem().UpdateWeaponButtonColors();		
						GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Targeting Completed");
                        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.target_confirm);
						cleanUpTargeting();
					}
				break;
				
				default:
					
					Debug.Log("No weapontype for targeting selected.");
					GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.errormessage,"Targeting aborted");
				break;
			}
			}
		} else{
			cleanUpTargeting();
		}
	}
	
	/// <summary>
	/// Builds the preview path from the weapon's targeting position and handles the confirm input.
	/// </summary>
	private void CalculateTrajectory(PlayerData _activePlayer) {
		
		// A larger camera distance gives a larger divisor, so the same world distance from the
		// mouse gives less power.
		m_shootingPowerScaling = Camera.main.GetComponent<GameCameraScript>().GetCameraDistance()/m_shootingScaler;
		m_bulletMass=m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>().GetProjectileMass(_activePlayer);
		
		Vector3 tmpVector3 = m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>().GetWeaponTargetingPosition();
		
		// In the mouse phase the aim is read again and a rebuild is forced on every call.
		if(m_targetingWithMouse){mouseTargeting(tmpVector3, _activePlayer); m_updateRequired=true;}
		
		// Keeps only the direction of the mouse offset and sets its length to the power; an offset
		// (30,0,40) with power 10 gives (6,0,8).
		m_velocity.Normalize();
		m_velocity*=m_shootingPower;
		
		if(m_trajectoryList==null){
			m_trajectoryList=new List<Vector3>();
			Debug.Log("Formatting m_trajectoryList.");
		}
		
		// While aiming with the mouse, m_updateRequired makes this true on every call; afterwards
		// the old path is kept unless the aim point changed.
		if(m_outputPosition!=m_outputPosition_old || m_updateRequired){
            m_updateRequired = false;
			m_planetList=GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetPlanetList();
			m_trajectoryList.Clear();
			m_trajectoryList.Add(tmpVector3);
			m_colliding=false;
			// Each step adds the gravity of each counted planet straight onto the velocity and
			// then moves the point by one velocity, a unit time step.
			for(int i=0; i<m_trajectoryDistance; i++){
				m_force=new Vector3(0,0,0);
				for(int j=0; j<m_planetList.Count; j++){
					// Planets owned by the active player are left out, so they do not bend the
					// preview.
					if(m_planetList[j].GetComponent<CelestialBody>().GetSetPlanetOwner!=_activePlayer){
						m_force+=Interplanetary.CalculatePhysics.countGravitationalForce(m_planetList[j].transform.position, m_planetList[j].GetComponent<CelestialBody>().PlanetMass, tmpVector3, m_bulletMass);
					}
				}
				m_velocity+=m_force;
				m_vectorToList = new Vector3();

				tmpVector3+=m_velocity;

				m_vectorToList = tmpVector3;

                GameObject collidedObj = null;
				// Tests the segment from the previous point; on a hit the new point is pulled back
				// onto the hit surface, so the line ends there.
				if(isTrajectoryColliding(m_trajectoryList[m_trajectoryList.Count-1], ref m_vectorToList, out collidedObj)){
				m_colliding=true;

                    // Only the laser styles keep the hit body, and only when it has a
                    // CelestialBody; m_targetPlanet is overwritten on each step, so it ends as the
                    // hit body or null.
                    if (m_activeTargetingStyle == m_targetingStyles.laser || m_activeTargetingStyle == m_targetingStyles.super_laser) {
                        if (collidedObj.GetComponent<CelestialBody>() != null) {
					        m_targetPlanet=collidedObj;
					    } else {
                            m_targetPlanet=null;
                        }
                    } else {
                        m_targetPlanet = null;
                    }
				} else {
					m_targetPlanet=null;
				}
				
				m_trajectoryList.Add(m_vectorToList);

				// The hit point has already been added, so it stays as the last point of the path.
				if(m_colliding){m_colliding=false; break;}
			}
			m_outputPosition_old=m_outputPosition;
		}
		
		// The mesh is redrawn on every call, even when the path was not rebuilt.
		setTrajectory(m_trajectoryList, m_targetingWeapon, true);
		
        // More than 10 points needs at least 10 steps, so a path that hits something within its
        // first nine steps cannot be confirmed.
        if (Interplanetary.InputManager.CommandPressed(InputCommand.TRAJECTORY_TARGETING) && m_targetingWithMouse && m_trajectoryList.Count > 10) {
            m_shootingDelay = GUI_Manager.GetInstance().GetTimeSlider().GetSliderValue();
            // Only the plain missile hides the GUI and asks for a planet click; the super missile
            // goes to planet picking with no prompt.
            if (m_activeTargetingStyle==m_targetingStyles.missile) {
                GUI_Manager.GetInstance().ChangeGUIVisibility(false);
                GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Click on the target planet",2.0f);
            }
			// The path is stored first, and only then is m_trajectoryTargetingComplete set to
			// true.
			setMouseTargetingValues();
			m_trajectoryTargetingComplete=true;
		}	
	}

	private float _velocityMultiplier; // multiplier of velocity for special trajectory targeting
	/// <summary>
	/// Turns the mouse position into the aim point, power and angle, and updates the power bar.
	/// </summary>
	private void mouseTargeting(Vector3 _tmpVector3, PlayerData _player) {
		
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		// If the ray misses the plane, m_outputPosition keeps its old value.
		if(zeroPlane.Raycast(ray, out m_distance)){ m_outputPosition= ray.origin + (ray.direction * m_distance);}
		
		// Power is distance over scaling, times the multiplier, then clamped; a distance of 100
		// with scaling 10 gives 10, and a distance of 10 gives 1, which is clamped up to 3 with
		// the default minimum.
		m_shootingPower=Vector3.Distance(_tmpVector3, m_outputPosition)/m_shootingPowerScaling;
		m_shootingPower *= _velocityMultiplier;
		m_shootingPower=Mathf.Clamp(m_shootingPower, m_minShootingPower, m_maxShootingPower);
		
		// Atan2(x, z) measures from +z toward +x, so an offset of (1,0,1) gives 45 degrees.
		m_shootingAngle=Mathf.Atan2(m_outputPosition.x-_tmpVector3.x, m_outputPosition.z-_tmpVector3.z)*Mathf.Rad2Deg;
		m_shootingAngle=Mathf.Clamp(m_shootingAngle, m_minShootingAngle, m_maxShootingAngle);
	
		// A flat direction (y=0) whose length is the power; the gravity preview uses m_velocity
		// instead.
		m_shootingDirection=new Vector3(Mathf.Sin(m_shootingAngle*Mathf.Deg2Rad),0,Mathf.Cos(m_shootingAngle*Mathf.Deg2Rad))*m_shootingPower;
		
		// Raw offset, including any height difference; CalculateTrajectory normalizes it
		// afterwards.
		m_velocity=m_outputPosition-_tmpVector3;
		
		if(m_weaponTargetingPowerBar!=null){
			m_weaponTargetingPowerBar.updateWeaponPowerBar(m_shootingPower);
		}
	}
	
	private void sliderTargeting() {
		
		m_minShootingAngle=Mathf.Atan2(m_planetDirection.x, m_planetDirection.z)*Mathf.Rad2Deg-m_shootingRadius;
		m_maxShootingAngle=m_minShootingAngle+m_shootingRadius;
		m_shootingPower=m_minShootingPower+(m_maxShootingPower-m_minShootingPower);
		m_shootingPower=Mathf.Clamp(m_shootingPower,m_minShootingPower,m_maxShootingPower);
	
	
		m_shootingAngle=m_minShootingAngle+(m_maxShootingAngle-m_minShootingAngle);
		m_shootingDirection=new Vector3(Mathf.Sin(m_shootingAngle*Mathf.Deg2Rad),0,Mathf.Cos(m_shootingAngle*Mathf.Deg2Rad));
		m_outputPosition=m_shootingDirection*m_shootingPower;

	}
	
	
	/// <summary>
	/// Hands the confirmed values and the start point to the weapon, then leaves the mouse phase.
	/// </summary>
	private void setMouseTargetingValues(){
        BuildingWeaponSystemScript bws = m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>();
        bws.SetWeaponValues(m_shootingPower, m_shootingDirection, m_shootingDelay, m_shootingAngle, m_trajectoryList[0]);
        
		// With m_planetDirection at its zero default, Atan2(0,0) is 0, so the limits become -180
		// and 180.
		m_minShootingAngle=Mathf.Atan2(m_planetDirection.x, m_planetDirection.z)*Mathf.Rad2Deg-m_shootingRadius;
		m_maxShootingAngle=m_minShootingAngle+(m_shootingRadius*2);
		
		// GetTrajectory returns the object that setTrajectory made earlier in the same
		// CalculateTrajectory call; here it gets the finer 20-sided mesh.
		bws.GetTrajectory().GetComponent<MeshFilter>().mesh=MeshGenerator.CreateMeshLine(m_trajectoryList, m_trajectoryLineSides, m_trajectoryLineWidth, false);
		
		m_targetingWithMouse=false;
		BuildingWeaponSystemScript tmpscript = m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>();
		if(tmpscript != null && m_trajectoryList.Count>0){
			// Surface line-of-sight checks now start from the path's first point.
			m_losOriginForSurfaceTarget=m_trajectoryList[0];
		}
        bws.SetTargeting(true);
	}
	
	/// <summary>
	/// Reuses the weapon's trajectory object or creates one, then sets a new line mesh on it.
	/// </summary>
	private void setTrajectory(List<Vector3> points, GameObject weapon, bool isActive){
		
		GameObject m_tmpObject;
		
		if(weapon.GetComponent<BuildingWeaponSystemScript>().GetTrajectory()==null){
			m_tmpObject=new GameObject("Trajectory");
			m_tmpObject.AddComponent<MeshRenderer>();
			m_tmpObject.AddComponent<MeshFilter>();
		} else {
			m_tmpObject=weapon.GetComponent<BuildingWeaponSystemScript>().GetTrajectory();
			// The old mesh is destroyed before being replaced, so a redraw on every call does not
			// leave one mesh per frame behind.
			Object.Destroy(m_tmpObject.GetComponent<MeshFilter>().sharedMesh);
		}
		
		m_tmpObject.GetComponent<MeshFilter>().mesh=MeshGenerator.CreateMeshLine(points, m_aimingLineSides, m_trajectoryLineWidth, false);
		
		weapon.GetComponent<BuildingWeaponSystemScript>().SetTrajectory(m_tmpObject);
	}
	
	/// <summary>
	/// Moves a crosshair to the surface under the mouse and stores a surface target when the player
	/// clicks.
	/// </summary>
	private void surfaceTargeting(){
		// The crosshair is created once and then reused until a click or cleanUpTargeting destroys
		// it.
		if(m_crossHair==null){
            m_crossHair = (GameObject)GameObject.Instantiate(m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>().TargetingCrosshair);
		}
		
		rayHit = new RaycastHit();
		ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		int surfaceLayerMask = 131584;
        // The pick reaches only 200 units from the camera.
        if (Physics.Raycast(ray, out rayHit, 200.0f, surfaceLayerMask)) {
			bool RayHitValid=true;
			
			if(m_surfaceTargetRequiresLoS){
				RaycastHit tmpLOSLayRayHit=new RaycastHit();
				Vector3 tmpDirFromVector=rayHit.point-m_losOriginForSurfaceTarget;
                // The ray is 1 unit shorter than the distance, so the picked surface itself does
                // not count as blocking; any earlier hit rejects the spot, and the crosshair stays
                // where it was.
                if (Physics.Raycast(m_losOriginForSurfaceTarget, tmpDirFromVector, out tmpLOSLayRayHit, tmpDirFromVector.magnitude - 1.0f, surfaceLayerMask)) {
					RayHitValid=false;
				}
			}
			
			if(!m_surfaceTargetRequiresLoS || RayHitValid){
				
				m_crossHair.transform.position=rayHit.point;
								
				
				// Turns the crosshair toward the hit body's transform.
				m_crossHair.transform.LookAt(rayHit.transform.gameObject.transform);
				
				CelestialBody tmpCelestialBody=rayHit.transform.gameObject.GetComponent<CelestialBody>();
                if (Interplanetary.InputManager.CommandPressed(InputCommand.SURFACE_TARGETING) && tmpCelestialBody != null) {
					// The offset from the body's center to the spot, not normalized, stored
					// together with the body's forward vector.
					Vector3 surfaceDirection=m_crossHair.transform.position-tmpCelestialBody.transform.position;
                    SurfaceTargetingData targetData = new SurfaceTargetingData(tmpCelestialBody.PlanetNetworkID, surfaceDirection, rayHit.transform.gameObject.transform.forward);
                    
                    m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>().SetSurfaceTarget(targetData);

                    m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>().SetPhase2TargetingCrosshair(m_crossHair);
					
					// Remembered for the TARGET_LAST_MISSILE_TARGET shortcut in planetTargeting.
					m_lastSurfaceTargetingData = targetData;
					m_surfaceTargeted=true;
					GameManager.GetCurrentGameManager.CurrentViewManager.MoveToState(ViewManager.GameView.TargetingView);
					
					Object.Destroy(m_crossHair);

					Debug.Log("Targeting spot set.");
                    // Every style that reaches surfaceTargeting appears among these four checks,
                    // so each confirmed spot plays the confirm sound.
                    if (m_activeTargetingStyle == m_targetingStyles.laser) {
						GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Targeting Completed");
                        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.target_confirm);
                    }
                    if (m_activeTargetingStyle==m_targetingStyles.missile) {
						GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Targeting Completed");
                        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.target_confirm);
                    }
                    if (m_activeTargetingStyle == m_targetingStyles.super_laser) {
						GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Targeting Completed");
                        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.target_confirm);
                    }
                    if (m_activeTargetingStyle == m_targetingStyles.super_missile) {
						GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage,"Targeting Completed");
                        SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.target_confirm);
                    }
                } else if (Interplanetary.InputManager.CommandPressed(InputCommand.SURFACE_TARGETING)) {
					Debug.Log("Targeted game object did not have a CelestialBody or derived component attached.");
				}
			}
		}
	
	}
    /// <summary>
    /// Missile phase two: reuses the last target or picks the planet under the mouse on click.
    /// </summary>
    private void planetTargeting(PlayerData _activePlayer) {
		
		rayHit = new RaycastHit();
		ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
        // The shortcut works only for the plain missile and only after an earlier session has
        // stored both a spot and a planet; setting m_surfaceTargeted sends the next call to the
        // finish branch.
        if (Interplanetary.InputManager.CommandPressed(InputCommand.TARGET_LAST_MISSILE_TARGET) &&
			m_lastSurfaceTargetingData != null &&
			m_lastTargetPlanet != null &&
            m_activeTargetingStyle == m_targetingStyles.missile){
				m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>().SetSurfaceTarget(m_lastSurfaceTargetingData);
				m_targetPlanet = m_lastTargetPlanet;
				
				m_surfaceTargeted=true;
				
				GUI_Manager.GetInstance().ChangeGUIVisibility(true);
				
			}
        
        // This check still runs in the same call, even after the shortcut above.
        if (Interplanetary.InputManager.CommandPressed(InputCommand.PLANET_TARGETING)) {
            if (Physics.Raycast(ray, out rayHit, 10000.0f, 65536)) {
                    // Clicking the player's own planet only logs a message, so this phase repeats
                    // until another body is clicked.
                    if (rayHit.transform.gameObject.GetComponent<CelestialBody>() != null && rayHit.transform.gameObject.GetComponent<CelestialBody>().GetInstanceID() == _activePlayer.GetPlayerPlanet().GetComponent<CelestialBody>().GetInstanceID()) {
			            Debug.Log("Hit own planet.");
		            } else {
                        Debug.Log("Targeting " + rayHit.transform.gameObject);
                        m_targetPlanet=rayHit.transform.gameObject;
						m_lastTargetPlanet = m_targetPlanet;
                        
                        // The owner is read from the parent of the hit object, so that parent must
                        // carry a CelestialBody.
                        GameManager.GetCurrentGameManager.CurrentViewManager.ForceIntelViewPlayerChange(rayHit.transform.parent.GetComponent<CelestialBody>().GetSetPlanetOwner);	
						GameManager.GetCurrentGameManager.CurrentViewManager.MoveToState(ViewManager.GameView.IntelligenceView);
						
                        Camera.main.GetComponent<GameCameraScript>().MoveCameraStraightToTarget(rayHit.transform.position);
		            }	
            }
        }
	}
	
    /// <summary>
    /// Ends the session: it tells the weapon and resets the per-session state, while the last
    /// missile target, the path list and the velocity multiplier are kept.
    /// </summary>
    public void cleanUpTargeting() {
		if(m_targetingWeapon!=null){
			m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>().TargetingFinalized();
		}
		

		m_targetingWeapon=null;
		m_targetPlanet=null;
		m_surfaceTargeted=false;
		m_targetingWithMouse=true;
		m_surfaceTargetRequiresLoS=false;
		m_trajectoryTargetingComplete=false;
		m_activeTargetingStyle=m_targetingStyles.empty;

		
		if(m_crossHair!=null){
			Object.Destroy(m_crossHair);
		}
		
	}
	
	public void cleanUpWeaponValues(){
		if(m_targetingWeapon!=null){
            m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>().ClearWeaponValues();
		}
	}
	
    private void targetingFinished(GameObject _weapon) {
		if(_weapon.GetComponent<BuildingWeaponSystemScript>().IsPaid==false){
            GameManager.GetCurrentGameManager.GetActivePlayer().UsePlayerEnergy(m_targetingWeapon.GetComponent<BuildingWeaponSystemScript>().Energy_cost_use);
			GUI_Manager.GetInstance().GetRecourceSystem().UpdateRecourceUI();
			_weapon.GetComponent<BuildingWeaponSystemScript>().SetPaid(true);

		}
	}
	
	public void clearTargetingTrajectory(GameObject weapon){
		Object.Destroy(weapon.GetComponent<BuildingWeaponSystemScript>().GetTrajectory());
	}
	
    /// <summary>
    /// Casts along the segment from _from to _to; on a hit it moves _to to the hit point and
    /// returns the object, and on a miss it leaves _to as it was, sets the object to null and
    /// returns false.
    /// </summary>
    public bool isTrajectoryColliding(Vector3 _from, ref Vector3 _to, out GameObject objectCollidedWith) {
		RaycastHit rayTestHit=new RaycastHit();
        objectCollidedWith = null;
		int trajectoryLayerMask = 131584;

        if (Physics.Raycast(_from, _to - _from, out rayTestHit, Vector3.Distance(_from, _to), trajectoryLayerMask)) {
			_to=rayTestHit.point;
            
			objectCollidedWith = rayTestHit.transform.gameObject;
            
			return true;}
		
		
		return false;
	}

}
