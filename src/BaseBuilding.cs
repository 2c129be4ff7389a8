/*
 * Holds a building's stats and state, and runs its life on the owner's planet: loading values,
 * taking damage, repair, sale, death and ruins, visibility and the power-grid links it shares with
 * other buildings. InitBuilding must run before the per-frame and per-round calls, because they
 * use the owner, the planet, the decal controller and the link list it sets up. UpdateBuilding
 * drives the per-frame work. It tears the building down once after m_isAlive turns false,
 * re-checks links while the building is being placed, handles manual grid linking by mouse, and
 * shows the targeting marker. Links are kept on both buildings, and every change rebuilds the
 * planet-wide power grid from the owner's building list.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

/// <summary>
/// Base component for every building kind. Subclass components on the same object decide which
/// branch most methods take: BuildingCityScript, BuildingUnderConstScript, BuildingRuins and
/// BuildingPowerPlantScript.
/// </summary>
public class BaseBuilding : MonoBehaviour {
	public BuildingType BuildingType;
	public string name;
	public string ID;
	public string Tooltip;
	public int icon;
	/// <summary>
	/// Current health of a non-city building. DamageBuilding lowers it, repair restores it to
	/// StartHealth, and 0 after death is one of the triggers for leaving ruins.
	/// </summary>
	public int Hitpoints = 0;
	public int Condition = 0;
	/// <summary>
	/// Concealment level. In CheckBuildingIntelVisibility the building stays hidden while this
	/// exceeds the viewer's intel minus the owner's counter-intel.
	/// </summary>
	public int Visibility;
	public float Building_size_radius;
	public float Building_range_radius;
	public int Material_cost_build;
	public int Material_cost_turn;
	public int Material_cost_repair;
	public int Material_cost_use  ;
	public int Material_extract_type1_turn;
	public int Material_extract_type2_turn;
	public int Material_extract_type3_turn;
	public int Material_yield_turn;
	public int Material_yield_use;
	public float Material_yield_sell;
	public int Energy_cost_build ;
	public int Energy_cost_turn  ;
	public int Energy_cost_use   ;
	public int Energy_cost_repair;
	public int Energy_yield_turn ;
	public int Energy_yield_use  ;
	public float Energy_yield_sell;
	public int Intel_yield_turn;
	public int Intel_yield_use;
	public int Counterintel_yield_turn;
	public int Counterintel_yield_use;
	public int Power_requirement;
	/// <summary>
	/// Maximum number of power-grid links; GetFreePowerGridSlots subtracts the current link count
	/// from it.
	/// </summary>
	public int Power_connectors;
	public int Power_range_radius;
	public int Power_multiplier;
	public float Powergrid_connection_delay;
	public float Powergridline_min_size;
	public float Powergridline_max_size;
	public float Defence_modifier_railgun;
	public float Defence_modifier_laser;
	public float Defence_modifier_missile;
	public List<string> techReqIDList;
	public List<string> buildReqIDList;
	public List<string> projectReqIDList;
	public List<string> upgrades;
	/// <summary>
	/// Upgrade slots, created with m_maxUpgrades entries only for buildings that are neither cities
	/// nor under construction, and shared with the upgrade handler.
	/// </summary>
	public UpgradeNode[] m_currentUpgrades;
	/// <summary>
	/// For cities, Population plays the role Hitpoints has for other buildings: damage lowers it
	/// and its ratio to Population_Max drives the round reports.
	/// </summary>
	public int Population = 0;
	public int Population_Max = 0;
	public int Production = 0;
	public int Base_science = 0;
	public int Base_morale = 0;
	public int Production_yield_turn = 0;
	public int Science_yield_turn = 0;
	public int Morale_yield_turn = 0;
	public int Population_yield_turn;
	public int Morale_target;
	public int Morale_modifier;
	public int Population_modifier;
	public int Production_modifier;
	public int Science_modifier;
	public int Distribute_power;
	public bool Built_on_land = false;
	public bool Built_on_water = false;
	public int Construction_turns;
	public int Ruins_turns;
	public int Ruins_remove_cost_energy;
	public int Ruins_remove_cost_material;
	public int Unique_buildings = 0;
	/// <summary>
	/// Prefab at first; InitBuildingWorldIcon swaps it for the spawned instance, so after init this
	/// field refers to the child in the scene.
	/// </summary>
	public GameObject BuildingNeedle = null;
	public GameObject BuildingWorldIcon = null;
	public Texture BuildingIconMainTexture = null;
	
	protected bool m_isTargeted;
	/// <summary>
	/// Cleared by DamageBuilding or RemoveBuilding; UpdateBuilding then performs the one-time
	/// teardown.
	/// </summary>
	protected bool m_isAlive = true;
	protected bool m_isUnlocked;
	protected bool m_isVisible = true;
	protected bool m_isPowered;
	/// <summary>
	/// False while the building is still being placed. In that state, links that stretch too far
	/// are dropped each frame, and a full connector list gives up its oldest link for a new one.
	/// </summary>
	protected bool m_isBuilt;
	/// <summary>
	/// Set after the teardown in UpdateBuilding so that it runs only once per death.
	/// </summary>
	protected bool m_isMarkedDead;
	protected bool m_isSelected;
	/// <summary>
	/// True while the player is choosing a second building to link by mouse in UpdateBuilding.
	/// </summary>
	protected bool m_addingPowerGrid;
	public    bool m_destroyPowerGridLinks;
	/// <summary>
	/// Set by any hit and cleared when BuildingRoundStartActions reports the damage, so each round
	/// logs at most one damage event per building.
	/// </summary>
	private   bool m_wasDamagedThisTurn;
	/// <summary>
	/// Starts true so the first FixedUpdate paints BuildingColor. Collision callbacks set it again
	/// each physics step while contact lasts.
	/// </summary>
	protected bool m_isColliding = true;
	private   bool m_isActive = true;
	protected int m_OwnerHomePlanetID = 0;
	public    int StartHealth = 0;
	protected int m_startPopulation;
	
	/// <summary>
	/// Real time of the last building collision entry, used to delay automatic linking in
	/// OnCollisionStay.
	/// </summary>
	private float m_timeFromCollisionEnter;
	protected PlayerData m_buildingOwnerPlayer;
	/// <summary>
	/// Guards the start-only values in GetValues, so reloading values for an upgrade does not reset
	/// health or turn counts.
	/// </summary>
	private bool m_startValuesSet;
	/// <summary>
	/// Buildings this one is linked to. Every link is stored on both sides, and entries can become
	/// null when the other object is destroyed.
	/// </summary>
	public List<GameObject> PowerGridBuildings;
	
	public Color BuildingColor = Color.white;
	public Color BuildingTargetColor = Color.green;
	public Color WeaponTargetingColor = Color.red;
	public Color InvalidPlacementColor = Color.red;
	
	public GameObject DamageSmokePrefab;
	private GameObject m_damageSmokeInstance;
	private GameObject m_isTargetedIndicator;
	
	public SoundManager.BuildingPlacement BuildingPlacementSound = SoundManager.BuildingPlacement.buildv_mine_place;
	
	public bool WasSentOverNetwork;
	
	// building data info:
	protected GameObject m_buildingParentPlanet;
	protected DecalController m_decalController;
	protected DecalDataBuildings m_decalData;
	/// <summary>
	/// Last decal rectangle index used; the decal is only re-projected when the index changes.
	/// </summary>
	private int m_lastDecalRectangle;
	
	private Interplanetary.BuildingUpgradeHandler m_upgradeHandler;
	private int m_maxUpgrades = 5; // max upgrades allowed per building
	
	public Interplanetary.Identifier BuildingNetworkId { get; set; }
	public Interplanetary.Identifier OwnerNetworkId { get; set; }
	
	public virtual void Awake(){
		m_damageSmokeInstance = null;
	}
	
	/// <summary>
	/// Order matters. The owner is stored first, values are loaded before StartHealth copies
	/// Hitpoints, and the planet and decal controller must be in place before any update call.
	/// Ruins skip value loading, the link list and the icons. Under-construction buildings skip
	/// value loading but still get icons.
	/// </summary>
	public virtual void InitBuilding(PlayerData _buildingOwner) {
		m_buildingOwnerPlayer = _buildingOwner;
		gameObject.renderer.material.color = BuildingColor;
		m_OwnerHomePlanetID = m_buildingOwnerPlayer.GetPlayerHomePlanetID();
		OwnerNetworkId = m_buildingOwnerPlayer.PlayerNetworkID;
		if(BuildingType != BuildingType.RUINS) {
			if(BuildingType != BuildingType.UNDER_CONSTRUCTION) {
				GetBuildingValues(_buildingOwner);
			}
			PowerGridBuildings = new List<GameObject>();
			InitBuildingWorldIcon();
			GetComponentInChildren<BuildingIconScript>().InitBuildingIcons(gameObject);
			GetComponentInChildren<BuildingIconScript>().UpdateBuildingPowerSlotIcons();
		}
		// Start health is taken from the just-loaded Hitpoints. It is the ceiling for repairs and
		// the base of the 10% death threshold.
		StartHealth = Hitpoints;
		// Assign the said parent object to a member var.
		m_buildingParentPlanet = _buildingOwner.GetPlayerPlanet();
		m_decalController = m_buildingParentPlanet.GetComponent<DecalController>();
		m_decalData = GetComponent<DecalDataBuildings>();
		// Cities and under-construction buildings get no upgrade slots, which is why
		// GetUpgradeHandler returns null for them.
		if(gameObject.GetComponent<BuildingCityScript>() == null && gameObject.GetComponent<BuildingUnderConstScript>() == null) {
			m_currentUpgrades = new UpgradeNode[m_maxUpgrades]; // max number of upgrades allowed for a building
			m_upgradeHandler = new BuildingUpgradeHandler(this, m_buildingOwnerPlayer, m_currentUpgrades);
		}
	}
	
	/// <summary>
	/// Places the needle so that its centre sits half its world height out along the building's
	/// forward axis, with its base at the building. LookAt plus a 90 degree tilt stands it along
	/// that axis. The icon sits a further full needle height beyond that, so with a 10-unit needle
	/// the icon is 15 units out. Both instances are parented so they follow the building and are
	/// destroyed with its children.
	/// </summary>
	private void InitBuildingWorldIcon() {
		if(BuildingNeedle != null) {
			BuildingNeedle = (GameObject)Instantiate(BuildingNeedle);
			
			BuildingNeedle.transform.position = gameObject.transform.position + gameObject.transform.forward * BuildingNeedle.transform.lossyScale.y/2.0f;
			BuildingNeedle.transform.LookAt(gameObject.transform);
			BuildingNeedle.transform.Rotate(90.0f,0,0);
			BuildingNeedle.transform.parent = gameObject.transform;
		}
		if(BuildingWorldIcon != null) {
			BuildingWorldIcon = (GameObject)Instantiate(BuildingWorldIcon);
			BuildingWorldIcon.transform.position = BuildingNeedle.transform.position + gameObject.transform.forward * BuildingNeedle.transform.lossyScale.y/1.0f;
			BuildingWorldIcon.GetComponent<BuildingIconScript>().SetBuildingIcon(BuildingIconMainTexture);
			BuildingWorldIcon.transform.parent = gameObject.transform;
		}
	}
	
	/// <summary>
	/// Round-start reporting. Ruins log nothing. Cities report damage and population bands, while
	/// other buildings warn when unpowered, report damage and refresh the health icon. The decal
	/// refresh at the end runs for every kind, ruins included.
	/// </summary>
	public virtual void BuildingRoundStartActions() {
		if(gameObject.GetComponent<BuildingRuins>() == null) {
			if(gameObject.GetComponent<BuildingCityScript>() != null) {
				if(m_wasDamagedThisTurn) {
					// This is the city's total shortfall from its maximum, not only this round's
					// loss. It is shown in millions, so a shortfall of 4 prints as 4,000,000.
					int totalDMGCost = Population_Max - Population;
					m_buildingOwnerPlayer.GetPlayerEventLogManager().AddCameraEvent(EventLog_BaseEvent.EventSubCategory.Attack, 1, "OUR CITY WAS HIT!", name + " was hit: " + totalDMGCost + ",000,000 citizens perished.", EventLog_BaseEvent.EventIconType.building_Damaged_event, Color.red, gameObject);
					m_wasDamagedThisTurn = false;
				}
				
				// Bands use strict comparisons. With Population_Max 30, a population from 4 to 9
				// is "low" and 0 to 2 is "very low". Exactly 3 is neither, because it is not below
				// 0.1 × 30, and anything below 10 counts as below a third.
				if(Population < 0.33f * Population_Max && Population > 0.1f * Population_Max) {
					m_buildingOwnerPlayer.GetPlayerEventLogManager().AddCameraEvent(EventLog_BaseEvent.EventSubCategory.Population, 1, name + " population is low", 
				                                                                name + " population is low: " + Population + ",000,000 citizens",
				                                                                EventLog_BaseEvent.EventIconType.population_Low_event, 
				                                                                Color.red, gameObject);
				}
				if(Population < 0.1f * Population_Max) {
					m_buildingOwnerPlayer.GetPlayerEventLogManager().AddCameraEvent(EventLog_BaseEvent.EventSubCategory.Population, 1, name + " population is very low!", 
				                                                                name + " population is very low: " + Population + ",000,000 citizens",
				                                                                EventLog_BaseEvent.EventIconType.population_DangerouslyLow_event, 
				                                                                Color.red, gameObject);
				}
				if(Population == Population_Max) {
					m_buildingOwnerPlayer.GetPlayerEventLogManager().AddCameraEvent(EventLog_BaseEvent.EventSubCategory.Population, 1, name + " population at max", 
				                                                                name + " population is at a maximum this city can support at: " + Population + ",000,000", 
				                                                                EventLog_BaseEvent.EventIconType.population_Max_event, 
				                                                                Color.green, gameObject);
				}
				GetComponentInChildren<BuildingIconScript>().UpdatePopulationSlot();
			} else {
				// check if powered each turn and add logs for powering down
				if(gameObject.GetComponent<BuildingUnderConstScript>() == null && gameObject.GetComponent<BuildingRuins>() == null) { // skip powered check for under construction buildings
					if(!m_isPowered) {
						// log not powered
						m_buildingOwnerPlayer.GetPlayerEventLogManager().AddCameraEvent(EventLog_BaseEvent.EventSubCategory.Power, 1, name + " not powered", 
					                                                                name + " structure has no power", 
					                                                                EventLog_BaseEvent.EventIconType.building_Offline_event, 
					                                                                Color.red, gameObject);
					}
				}
				if(m_wasDamagedThisTurn) {
					// Measured against StartHealth, so this is the damage accumulated since the
					// last repair or health reset, not just this round's hits.
					int totalDMGCost = StartHealth - Hitpoints;
					m_buildingOwnerPlayer.GetPlayerEventLogManager().AddCameraEvent(EventLog_BaseEvent.EventSubCategory.Attack, 1, name + " DAMAGED!", name + " was hit by enemy weapons causing " + totalDMGCost + " points of damage.", EventLog_BaseEvent.EventIconType.building_Damaged_event, Color.red, gameObject);
					m_wasDamagedThisTurn = false;
				}
				GetComponentInChildren<BuildingIconScript>().UpdateBuildingHealth();
			}
		}
		
		// m_lastDecalRectangle starts at 0, so a building whose first rectangle index is 0 is not
		// re-projected here until the index changes.
		if(m_decalData != null && m_lastDecalRectangle != m_decalData.GetDecalProjectorRectangleIndex()) {
			m_decalController.UpdateBuildingDecal(gameObject.transform, m_decalData);
			m_lastDecalRectangle = m_decalData.GetDecalProjectorRectangleIndex();
		}
	}
	/// <summary>
	/// Empty hook; subclasses may override it for per-turn work.
	/// </summary>
	public virtual void BuildingTurnStartActions() {
		
	}
	
	public BuildingUpgradeHandler GetUpgradeHandler() {
		return m_upgradeHandler;
	}
	
	/// <summary>
	/// Sets both the ceiling and the current value, which also moves the 10% death threshold used
	/// by DamageBuilding.
	/// </summary>
	public void ResetBuildingHealth(int _newHealth) {
		StartHealth = _newHealth;
		Hitpoints = _newHealth;
	}
	
	public int GetStartHealth() {
		return StartHealth;
	}
	
	/// <summary>
	/// Visibility is judged for the active player only. Intel is refreshed first, then compared:
	/// with intel 8 and enemy counter-intel 3 the margin is 5, so Visibility 5 is shown and 6 is
	/// hidden. The owner always sees their own buildings. With the intel system off, every building
	/// is forced visible.
	/// </summary>
	public void CheckBuildingIntelVisibility() {
		if(GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().EnableIntelSystem) {
			PlayerData playerCheckingVisibility = GameManager.GetCurrentGameManager.GetActivePlayer();
			playerCheckingVisibility.UpdatePlayerIntelligence();
			
			if(m_buildingOwnerPlayer.PlayerNetworkID == playerCheckingVisibility.PlayerNetworkID) {
				m_isVisible = true;
			} else {
				int buildingVisibility = playerCheckingVisibility.GetPlayerIntelligence() - m_buildingOwnerPlayer.GetPlayerCounterIntelligence();
				if(Visibility > buildingVisibility) {
					m_isVisible = false;
				}else{
					m_isVisible = true;
				}
			}
		} else {
			if(m_isVisible == false) {
				m_isVisible = true; // if disabling this system in the solar system ensure all buildings are visible.
			}
		}
		
		UpdatePowerConnectorIcon();
	}
	
	/// <summary>
	/// Per-frame driver. Each block below is independent and runs in order: one-time death
	/// teardown, range checks while unbuilt, mouse linking, collider by view, network hiding and
	/// the targeting marker.
	/// </summary>
	public virtual void UpdateBuilding()
	{
		// Runs once per death. It removes the decal, detaches all power links in both directions,
		// destroys child objects, rebuilds the grid, possibly spawns ruins and logs the loss, then
		// counts the death on the parent body.
		if(!m_isAlive && !m_isMarkedDead) {
			if( GetComponent<DecalDataBuildings>() != null ) {
				m_decalController.RemoveBuildingDecal(m_decalData);
			}
			if( gameObject.GetComponent<BuildingUnderConstScript>() != null ) {
				GameManager.GetCurrentGameManager.RemoveBuildingReferenceFromAllBuildingList(this.gameObject);
			}
			gameObject.GetComponent<SphereCollider>().enabled = false;
			
			// Walks backwards because entries are removed while iterating. Each live partner also
			// drops its side of the link, and each such call rebuilds the grid.
			for(int i = PowerGridBuildings.Count - 1; i >= 0; i--) {
				if(PowerGridBuildings[i] != null) {
					PowerGridBuildings[i].GetComponent<BaseBuilding>().RemovePowerGridLink(gameObject);
				}
                PowerGridBuildings.RemoveAt(i);
			}
			GUI_Manager.GetInstance().HideBuildingControls();
			
			// Destroys every child object, which includes the needle, world icon, smoke and target
			// marker created earlier.
			foreach (Transform buildings in gameObject.transform) {
				Destroy(buildings.gameObject);
			}
			m_buildingOwnerPlayer.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGrid.ClearLinkFromBuilding(gameObject);
			UpdatePowerGrid();
			
			if(GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().EnableBuildingRuins) {
				// Ruins are left only for a city with no population or a building at 0 hitpoints,
				// and never for ruins themselves. RemoveBuilding does not zero Hitpoints, so a
				// sold building with health left leaves no ruins and logs no destruction.
				if( ((gameObject.GetComponent<BuildingCityScript>() != null && Population == 0) || Hitpoints == 0) && gameObject.GetComponent<BuildingRuins>() == null) {
					GameObject buildingRuin = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().CreateBuilding(BuildingType.RUINS, m_buildingOwnerPlayer);
					// The ruin is set up from this object before the building list reference is
					// dropped, so it can copy what it needs; the event log then points the camera
					// at the ruin.
					buildingRuin.GetComponent<BuildingRuins>().InitRuinsBuilding(gameObject);
					GameManager.GetCurrentGameManager.RemoveBuildingReferenceFromAllBuildingList(this.gameObject);
					
					if(GetComponent<BuildingCityScript>() != null) {
						m_buildingOwnerPlayer.GetPlayerEventLogManager().AddCameraEvent(EventLog_BaseEvent.EventSubCategory.Attack, 1, name + " DESTROYED!", name + " was destroyed\nThe entire city population perished!", EventLog_BaseEvent.EventIconType.building_Destroyed_event, Color.red, buildingRuin);
					} else {
						m_buildingOwnerPlayer.GetPlayerEventLogManager().AddCameraEvent(EventLog_BaseEvent.EventSubCategory.Attack, 1, name + " DESTROYED!", name + " was destroyed.", EventLog_BaseEvent.EventIconType.building_Destroyed_event, Color.red, buildingRuin);
					}
				}
			} else {
				if( (gameObject.GetComponent<BuildingCityScript>() != null && Population == 0) || Hitpoints == 0) {
					if(GetComponent<BuildingCityScript>() != null) {
						m_buildingOwnerPlayer.GetPlayerEventLogManager().AddCameraEvent(EventLog_BaseEvent.EventSubCategory.Attack, 1, name + " DESTROYED!", name + " was destroyed\nThe entire city population perished!", EventLog_BaseEvent.EventIconType.building_Destroyed_event, Color.red, gameObject);
					} else if(GetComponent<BuildingRuins>() == null) {
						m_buildingOwnerPlayer.GetPlayerEventLogManager().AddCameraEvent(EventLog_BaseEvent.EventSubCategory.Attack, 1, name + " DESTROYED!", name + " was destroyed.", EventLog_BaseEvent.EventIconType.building_Destroyed_event, Color.red, gameObject);
					}
				}
			}
			
			// Assumes the building's parent transform carries a CelestialBody.
			gameObject.transform.parent.gameObject.GetComponent<CelestialBody>().AddDeadBuildingCount();
            m_isMarkedDead = true;
		}
		
		// While the building is being moved, links longer than 1.1 times the longer of the two
		// power ranges are cut. With ranges 50 and 80, a link breaks past 88 units. This is looser
		// than the strict range used when linking by mouse and in CheckPowerGridConnectors.
		if(!m_isBuilt)
		{
			for(int i = 0; i < PowerGridBuildings.Count; i++) {
				float distance = 0.0f;
				float maxDistance = 0.0f;
				distance = Vector3.Distance(gameObject.transform.position, PowerGridBuildings[i].transform.position);
				maxDistance = GetLongerPowerGridDistance(gameObject, PowerGridBuildings[i]) * 1.1f;
				if(distance > maxDistance)
				{
					PowerGridBuildings[i].GetComponent<BaseBuilding>().RemovePowerGridLink(gameObject);
					m_buildingOwnerPlayer.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGrid.ClearLinkFromBuilding(gameObject);
                    PowerGridBuildings.RemoveAt(i);
					// Steps the index back because RemoveAt shifted the next entry into slot i.
					i--;
				}
			}
			UpdatePowerGrid();
		}
		
		if(m_addingPowerGrid) {
			// The building under the cursor; it may be null when no building is hit.
			GameObject _collideBuilding = GameManager.GetCurrentGameManager.CurrentViewManager.GetRaycastOnBuilding();
			
			if(Input.GetMouseButton(0)) {
				// Strict range test against the longer of the two power ranges. A miss, including
				// clicking on empty ground, cancels linking mode with an "Out of range" message.
				if(_collideBuilding != null && Vector3.Distance(gameObject.transform.position, _collideBuilding.transform.position) < GetLongerPowerGridDistance(gameObject, _collideBuilding))
				{
					ManagePowerGridSlots(_collideBuilding);
					m_addingPowerGrid = false;
					GameManager.GetCurrentGameManager.CurrentViewManager.ClearCurrentBuildingSelection(false);
					UpdatePowerGrid();
					SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.grid_connect, gameObject);
					// Stops the same click from also opening the clicked building's info box.
					GUI_Manager.GetInstance().GetBuildingInfoSystem().SkipNextBuildingInfo();
				} else  {
						m_addingPowerGrid = false;
						GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.errormessage, "Out of range");
						GUI_Manager.GetInstance().GetBuildingInfoSystem().SkipNextBuildingInfo();
					}
			}
		}
		
		// In intelligence view the collider follows visibility, so hidden enemy buildings cannot
		// be clicked or hovered. Every other view re-enables it.
		if(GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.IntelligenceView) {
			if(gameObject.GetComponent<SphereCollider>().enabled != m_isVisible){
				gameObject.GetComponent<SphereCollider>().enabled = m_isVisible;
			}
		} else {
			if(gameObject.GetComponent<SphereCollider>().enabled != true) {
				gameObject.GetComponent<SphereCollider>().enabled = true;
			}
		}
		
		// A building received over the network is hidden once, and the flag is cleared so this
		// happens only on the first update.
		if(WasSentOverNetwork){
			SetBuildingVisible(false);
			SetCameraVisibility(false);
			WasSentOverNetwork = false;
		}

		BuildingTargetedUpdate();
	}
	
	/// <summary>
	/// Unity runs FixedUpdate before the physics step's collision callbacks. The flag cleared here
	/// therefore stays false only if no building contact happened, and the next step restores the
	/// normal colour.
	/// </summary>
	void FixedUpdate ()
	{
		if(m_isColliding == true) {
			gameObject.renderer.material.color = BuildingColor;
		}
		m_isColliding = false;
	}
	
	public void PlayBuildingPlacementSound() {
		SoundManager.GetCurrentSoundManager().PlayBuildingPlacementSoundEffect(BuildingPlacementSound, gameObject);
	}
	
	public void UpdateBuildingName() {
		gameObject.GetComponentInChildren<BuildingIconScript>().SetBuildingName();
	}

	/// <summary>
	/// Cities lose population and other buildings lose hitpoints; ruins take no loss but still get
	/// smoke and the damage flag. Death only sets flags and zeroes the stat, while the teardown
	/// happens in the next UpdateBuilding.
	/// </summary>
	public void DamageBuilding(int damage)
	{
		if(m_isAlive){
			if(gameObject.GetComponent<BuildingCityScript> () != null)
			{
				Population -= damage;
				BuildingWorldIcon.GetComponent<BuildingIconScript>().UpdatePopulationSlot();
				
				if(m_buildingOwnerPlayer.m_playerIsAI) {
					m_buildingOwnerPlayer.m_playerAICore.BuildingHasTakenDamage();
				}
				
				// Integer division. With Population_Max 20 the threshold is 3, so a population of
				// 2 or less destroys the city and it is set to 0.
				if(Population < Population_Max/ 6)
				{
					m_isAlive = false;
					Population = 0;
					// Every player other than the owner gets a success entry in their log.
					for(int i = 0; i < GameManager.GetCurrentGameManager.GetAllPlayers().Count; i++) {
						if(GameManager.GetCurrentGameManager.GetAllPlayers()[i].PlayerNetworkID != m_buildingOwnerPlayer.PlayerNetworkID) {
							GameManager.GetCurrentGameManager.GetAllPlayers()[i].GetPlayerEventLogManager().AddInfoEvent(EventLog_BaseEvent.EventSubCategory.Attack, 1, "ENEMY CITY DESTROYED!", m_buildingOwnerPlayer.GetPlayerListName() + " has lost one of their cities in an attack.", EventLog_BaseEvent.EventIconType.enemy_Destroyed_event, Color.green);
						}
					}
				}
			} else {
				if(gameObject.GetComponent<BuildingRuins> () == null) {
					Hitpoints -= damage;
					BuildingWorldIcon.GetComponent<BuildingIconScript>().UpdateBuildingHealth(Hitpoints);
					
					// With StartHealth 100 the threshold is 10, so 9 hitpoints or fewer destroys
					// the building. Zeroing Hitpoints is what later makes UpdateBuilding leave
					// ruins.
					if(Hitpoints < StartHealth/ 10)
					{
						m_isAlive = false;
						Hitpoints = 0;
						for(int i = 0; i < GameManager.GetCurrentGameManager.GetAllPlayers().Count; i++) {
							if(GameManager.GetCurrentGameManager.GetAllPlayers()[i].PlayerNetworkID != m_buildingOwnerPlayer.PlayerNetworkID) {
								GameManager.GetCurrentGameManager.GetAllPlayers()[i].GetPlayerEventLogManager().AddInfoEvent(EventLog_BaseEvent.EventSubCategory.Attack, 1, "ENEMY BUILDING DESTROYED!", m_buildingOwnerPlayer.GetPlayerListName() + " " + name + " has been destroyed in an attack.", EventLog_BaseEvent.EventIconType.enemy_Destroyed_event, Color.green);
							}
						}
					}
				}
			}
			
			// Only one smoke effect is created per building; it is parented so it moves and dies
			// with the building.
			if(m_damageSmokeInstance == null && DamageSmokePrefab != null) {
				m_damageSmokeInstance = (GameObject)Instantiate(DamageSmokePrefab, gameObject.transform.position, Quaternion.identity);
				m_damageSmokeInstance.transform.forward = gameObject.transform.forward;
				m_damageSmokeInstance.transform.parent = gameObject.transform;
			}
			m_wasDamagedThisTurn = true;
		}
	}

	public bool GetIsBuildingAlive()
	{
		return m_isAlive;
	}

	public void SetBuildingUnlocked(bool isUnlocked) {
		m_isUnlocked = isUnlocked;
	}

	public bool GetBuildingUnlocked()
	{
		return m_isUnlocked;
	}

	public void SetBuildingVisible(bool _isVisible) {
		m_isVisible = _isVisible;
	}
	public bool GetBuildingVisible()
	{
		return m_isVisible;
	}

	/// <summary>
	/// When the building is visible, the flag shows or hides renderers, icons and decals, but
	/// leaves objects tagged as targeting indicator or defence range plane alone. When hidden,
	/// everything is switched off including those tagged objects, so a hidden building stays fully
	/// hidden whatever is passed.
	/// </summary>
	public void SetCameraVisibility(bool _isVisible) {
		if(m_isVisible) {
			foreach(Transform child in gameObject.GetComponentsInChildren<Transform>() ) {
				if(child.GetComponent<Renderer>() != null){
					if(!child.CompareTag("TargetingIndicator") && !child.CompareTag("DefenceRangePlane")){
						child.GetComponent<Renderer>().enabled = _isVisible;
					}
				}
				if(child.GetComponent<BuildingIconScript>() != null) {
					child.GetComponent<BuildingIconScript>().ShowBuildingIcons(_isVisible);
				}
				
				if(child.GetComponent<MeshRenderer>() != null){
					if(!child.CompareTag("TargetingIndicator") && !child.CompareTag("DefenceRangePlane")){
						child.GetComponent<MeshRenderer>().enabled = _isVisible;
					}
				}
				// Runs once per child inside the loop, each time with the same value.
				if(m_decalData != null) {
					m_decalController.ToggleAllDecalsHidden(_isVisible);
				}
			}
		}
		else
		{
			foreach(Transform child in gameObject.GetComponentsInChildren<Transform>() ) {
				if(child.GetComponent<Renderer>() != null){
					child.GetComponent<Renderer>().enabled = false;
				}
				if(child.GetComponent<BuildingIconScript>() != null) {
					child.GetComponent<BuildingIconScript>().ShowBuildingIcons(false);
				}
				if(child.GetComponent<MeshRenderer>() != null){
					child.GetComponent<MeshRenderer>().enabled = false;
				}
			}
			if(m_decalData != null) {
				m_decalController.ToggleAllDecalsHidden(false);
			}
		}
	}

	public void SetBuildingAsTarget(bool isTarget) {
		m_isTargeted = isTarget;
	}

	public bool GetIsBuildingTargeted() {
		return m_isTargeted;
	}
	
	public bool GetIsSelected() {
		return m_isSelected;
	}

	public void SetBuildingCollider(bool isColliding) {
		gameObject.collider.enabled = isColliding;
	}
	
	/// <summary>
	/// Selection opens different controls by view and kind. In build view, ruins get ruins
	/// controls, cities get the city box, and others get building controls plus a debug stats
	/// print. In intelligence view only rendered non-ruin buildings open intel controls.
	/// Deselecting hides all building controls.
	/// </summary>
	public void SetBuildingSelection(bool isSelected) {
		m_isSelected = isSelected;
		if(isSelected) {
			if(GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.BuildView) {
				if(gameObject.GetComponent<BuildingRuins>() == null) {
					if(gameObject.GetComponent<BuildingCityScript>() != null) {
						GUI_Manager.GetInstance().GetCityInfoSystem().InitCityInformationBox(gameObject);;
					} else {
						GUI_Manager.GetInstance().InitBuildViewBuildingControls(gameObject);
						PrintBuildingStats(false, false);
					}
				} else {
					GUI_Manager.GetInstance().InitBuildViewRuinsControls(gameObject);
				}
			}
			if(gameObject.renderer.enabled && GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.IntelligenceView && gameObject.GetComponent<BuildingRuins>() == null) {
				GUI_Manager.GetInstance().InitIntelViewBuildingControls(gameObject);
				PrintBuildingStats(false, false);
			}
		} else {
			GUI_Manager.GetInstance().HideBuildingControls();
		}
	}
	
	/// <summary>
	/// The marker is created only once, the first time the building is both built and targeted. It
	/// sits 40 units out along forward, is scaled up 50 times and starts hidden. Afterwards it is
	/// only shown in targeting view while targeted, and hidden in all other views.
	/// </summary>
	private void BuildingTargetedUpdate() {
		if( getIsBuilt() && m_isTargeted && m_isTargetedIndicator == null) {
			Debug.Log("setup building targeted indicator: " + name);
			m_isTargetedIndicator = (GameObject)Instantiate(gameObject.transform.parent.gameObject.GetComponent<PlayerPlanetScript>().BuildingTargetingPrefab);
			m_isTargetedIndicator.transform.position = gameObject.transform.position + (gameObject.transform.forward * 40);
            m_isTargetedIndicator.transform.LookAt(gameObject.transform);
			m_isTargetedIndicator.transform.Rotate(-90,0,0);
			m_isTargetedIndicator.transform.parent = gameObject.transform;
			m_isTargetedIndicator.renderer.material.color = Color.red;
			m_isTargetedIndicator.renderer.enabled = false;
			m_isTargetedIndicator.transform.localScale = m_isTargetedIndicator.transform.localScale * 50;
        } 
		
		if(m_isTargetedIndicator != null) {
			if(GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.TargetingView ) {
				if(m_isTargeted && !m_isTargetedIndicator.renderer.enabled) {
					Debug.Log("activate building targeted indicator: " + name);
		            m_isTargetedIndicator.renderer.enabled = true;
				}
			} else {
				if(m_isTargetedIndicator.renderer.enabled) {
					Debug.Log("deactivate building targeted indicator: " + name);
		            m_isTargetedIndicator.renderer.enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Selling refunds resources, and clearing ruins charges them through a negative yield. Either
	/// way the building is only flagged dead here, and UpdateBuilding does the teardown.
	/// </summary>
	public void RemoveBuilding(bool _wasSold) {
		if(_wasSold) {
			if(gameObject.GetComponent<BuildingRuins>() == null) {
				GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage, "Building sold");
				// The absolute difference is at most 0 only when the turns left equal
				// Construction_turns, that is, no construction turn has passed yet. That case
				// refunds the full build cost.
				if(gameObject.GetComponent<BuildingUnderConstScript>() != null && Mathf.Abs(gameObject.GetComponent<BuildingUnderConstScript>().GetTurnsLeftUntilFinished() - Construction_turns) <= 0) {
					m_buildingOwnerPlayer.YieldPlayer(Material_cost_build, 0, 0, 0, Energy_cost_build);
				} else {
					// Otherwise the cost is scaled by the sell factors and truncated: a material
					// cost of 250 with factor 0.5 returns 125.
					m_buildingOwnerPlayer.YieldPlayer((int)(Material_cost_build*Material_yield_sell), 0, 0, 0, (int)(Energy_cost_build*Energy_yield_sell));
				}
			} else {
				GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage, "Ruins cleared");
				m_buildingOwnerPlayer.YieldPlayer((-1 * Ruins_remove_cost_material), 0, 0, 0, (-1 * Ruins_remove_cost_energy));
			}
			GUI_Manager.GetInstance().GetRecourceSystem().UpdateRecourceUI();
		}
		m_isAlive = false;
	}
	
	/// <summary>
	/// Restores full health without charging resources or updating icons, the UI or the network.
	/// </summary>
	public void RepairBuilding()
	{
		Hitpoints = StartHealth;
	}
	
	/// <summary>
	/// Repairs only when both resources can be paid. If material is taken and energy then runs
	/// short, the material is given back.
	/// </summary>
	public void RepairLocalBuilding() {
		if(Hitpoints < StartHealth) {
			bool materialPaid = m_buildingOwnerPlayer.UsePlayerMaterial(Material_cost_repair);
			if(materialPaid && m_buildingOwnerPlayer.UsePlayerEnergy(Energy_cost_repair)) {
				Hitpoints = StartHealth;
				BuildingWorldIcon.GetComponent<BuildingIconScript>().UpdateBuildingHealth(Hitpoints);
				GUI_Manager.GetInstance().GetRecourceSystem().UpdateRecourceUI();
				// The server is only told after resources are paid and health is restored.
				NetworkMultiplayer.TellServerBuildingWasRepaired(gameObject);
				GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage, "Building repaired");
			} else {
				if(materialPaid) {
					m_buildingOwnerPlayer.YieldPlayer(Material_cost_repair, 0, 0, 0, 0);
				}
				GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.errormessage, "Not enough resources to repair this building");
				SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.prompt_insfenergy);
			}
		} else {
			GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage, "Building is already at full health");
		}
	}

	public int GetOwnerID()
	{
		return m_OwnerHomePlanetID;
	}
	public GameObject GetBuildingOwnerPlanet()
	{
		if(m_buildingOwnerPlayer != null){
			return m_buildingOwnerPlayer.GetPlayerPlanet();
		}
		Debug.Log(this + " has no owner. Returning null.");
		return null;
	}
	
	public void SetBuildingOwnerID(int ownerID) {
		m_OwnerHomePlanetID = ownerID;
	}
	
	public void SetBuildingColor(Color newColor)
	{
		gameObject.renderer.material.color = newColor;
	}

	/// <summary>
	/// Touching another building marks placement as invalid and starts the timer for automatic
	/// linking.
	/// </summary>
	void OnCollisionEnter(Collision collider)
	{
		if(collider.contacts.Length > 0 && collider.gameObject.CompareTag("Building"))
		{
			m_timeFromCollisionEnter = Time.realtimeSinceStartup;
			
			m_isColliding = true;
			gameObject.renderer.material.color = InvalidPlacementColor;
		}
	}

	void OnCollisionStay(Collision collider)
	{
		if(collider.contacts.Length > 0 && collider.gameObject.CompareTag("Building"))
		{
			// Automatic linking waits until contact has lasted Powergrid_connection_delay seconds
			// of real time, for example 0.5 seconds. After that it is attempted every physics
			// step, and ManagePowerGridSlots ignores repeats.
			if(Time.realtimeSinceStartup > (m_timeFromCollisionEnter + Powergrid_connection_delay)) {
				ManagePowerGridSlots(collider.gameObject);
			}
			
			m_isColliding = true;
			gameObject.renderer.material.color = InvalidPlacementColor;
		}
	}
	public bool IsColliding()
	{
		return m_isColliding;
	}
	
	public void SetBuildingPowered(bool _powered)
	{
		m_isPowered = _powered;
	}
	
	public bool IsBuildingPowered()
	{
		return m_isPowered;
	}
	
	/// <summary>
	/// Can reach 0, which both sides treat as full.
	/// </summary>
	public int GetFreePowerGridSlots()
	{
		return Power_connectors - PowerGridBuildings.Count;
	}

	public void AddToPowerGrid(GameObject _object)
	{
		// Linking to itself is refused and only logged.
		if(_object != this.gameObject) {
			PowerGridBuildings.Add(_object);
		} else {
			Debug.Log(this.gameObject + " tried to connect to itself.");
		}
	}
	
	/// <summary>
	/// Links are always added on both buildings so either side can later remove or count them.
	/// </summary>
	public void LinkBuildingsWithPowergrid(GameObject _obj1, GameObject _obj2) {
		_obj1.GetComponent<BaseBuilding>().AddToPowerGrid(_obj2);
		_obj2.GetComponent<BaseBuilding>().AddToPowerGrid(_obj1);
		
		_obj1.GetComponent<BaseBuilding>().UpdatePowerConnectorIcon();
		_obj2.GetComponent<BaseBuilding>().UpdatePowerConnectorIcon();
	}
	
	/// <summary>
	/// Removes every entry for the given object and also sweeps out null entries left by destroyed
	/// partners. It then refreshes icons and rebuilds the whole grid.
	/// </summary>
	public void RemovePowerGridLink(GameObject _object)
	{
		for(int i = PowerGridBuildings.Count - 1; i >= 0; i--)
		{
            if (PowerGridBuildings[i] == null)
            {
                 PowerGridBuildings.RemoveAt(i);
            }
            else if (PowerGridBuildings[i] == _object) {
                 PowerGridBuildings.RemoveAt(i);
            }
		}
		UpdatePowerConnectorIcon();
		UpdatePowerGrid();
    }
	
	/// <summary>
	/// Clears both sides of every link, sets the public m_destroyPowerGridLinks flag and rebuilds
	/// the grid.
	/// </summary>
	public void RemoveAllPowerGridLinks()
	{
		for(int i = PowerGridBuildings.Count - 1; i >= 0; i--)
		{
			if(PowerGridBuildings[i] != null) {
				PowerGridBuildings[i].GetComponent<BaseBuilding>().RemovePowerGridLink(gameObject);
			}
			PowerGridBuildings.RemoveAt(i);
		}
		m_destroyPowerGridLinks = true;
		UpdatePowerGrid();
	}
	
	/// <summary>
	/// A link is refused if it already exists or the other building has no free slot. While
	/// unbuilt, a full building gives up its oldest link at index 0 to make room. A built building
	/// with no free slot gets no new link.
	/// </summary>
	public void ManagePowerGridSlots(GameObject _object)
	{
		bool _linkable = true;

		for(int i = 0; i < PowerGridBuildings.Count; i++) {
			if(PowerGridBuildings[i] == _object) {
				_linkable = false;
				break;
			}
		}
		
		if(_object.GetComponent<BaseBuilding>().GetFreePowerGridSlots() == 0) {
			_linkable = false;
		}
		
        if (_linkable) {
			if(GetFreePowerGridSlots() == 0 && !m_isBuilt) {
				PowerGridBuildings[0].GetComponent<BaseBuilding>().RemovePowerGridLink(gameObject);
                PowerGridBuildings.RemoveAt(0);
                m_buildingOwnerPlayer.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGrid.ClearLinkFromBuilding(gameObject);
				UpdatePowerGrid();
			}
            if (GetFreePowerGridSlots() > 0) {
				LinkBuildingsWithPowergrid(gameObject, _object);
			}
		}
	}
	
	/// <summary>
	/// Unlike the unbuilt check in UpdateBuilding, this uses the strict range with no 10% slack. It
	/// does not edit this list; it asks the planet grid to remove the line between the two
	/// buildings.
	/// </summary>
	public void CheckPowerGridConnectors()
	{
		for(int i = PowerGridBuildings.Count-1; i >= 0; i--) {
			float distance = 0.0f;
			float maxDistance = 0.0f;
			distance = Vector3.Distance(transform.position, PowerGridBuildings[i].transform.position);
			maxDistance = GetLongerPowerGridDistance(gameObject, PowerGridBuildings[i]);
			if(distance > maxDistance) {
                m_buildingOwnerPlayer.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGrid.RemoveGridBetween(gameObject, PowerGridBuildings[i]);
            }
		}
	}

	/// <summary>
	/// Power plants count as powered by themselves, and other buildings start unpowered here. The
	/// planet grid is then rebuilt from the owner's complete building list and the planet power
	/// icons are refreshed. Ruins skip all of this.
	/// </summary>
	public void UpdatePowerGrid() {
		if(gameObject.GetComponent<BuildingRuins>() == null) {
			if(!this.GetComponent<BuildingPowerPlantScript>()) {
				m_isPowered = false;
			}else{
				m_isPowered = true;
			}
			List<GameObject> buildingList = m_buildingOwnerPlayer.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().GetBuildinglist();
			m_buildingOwnerPlayer.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGrid.CreatePowerGrid(buildingList);
	        m_buildingOwnerPlayer.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().UpdatePlanetPowerIcons(buildingList);
	        UpdatePowerConnectorIcon();
		}
	}

	public void UpdatePowerConnectorIcon()
    {
		if(gameObject.GetComponent<BuildingRuins>() == null && gameObject.GetComponentInChildren<BuildingIconScript>() != null) {
	        gameObject.GetComponentInChildren<BuildingIconScript>().UpdateBuildingAllPowerIcons();
		}
	}
	
	public List<GameObject> GetPowergridList()
	{
		return PowerGridBuildings;
	}

	/// <summary>
	/// Connector ranges are checked and this building's grid lines cleared before the flag changes,
	/// then the grid is rebuilt with the new built state.
	/// </summary>
	public void setIsBuilt(bool _isBuilt)
	{
		CheckPowerGridConnectors();
		m_buildingOwnerPlayer.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGrid.ClearLinkFromBuilding(gameObject);
		m_isBuilt = _isBuilt;
		UpdatePowerGrid();
		UpdatePowerConnectorIcon();
	}
	
	public bool getIsBuilt()
	{
		return m_isBuilt;
	}
	
	public void setAddPowerGrid(bool _value)
	{
		m_addingPowerGrid = _value;
	}
	
	public bool getAddPowerGrid()
	{
		return m_addingPowerGrid;
	}
	
	public void RemoveDamageSmokeEffect()
	{
		if(m_damageSmokeInstance != null) {
			Destroy(m_damageSmokeInstance);
			m_damageSmokeInstance = null;
		}
	}
	
	// building initial value set up:
	public virtual void GetBuildingValues(PlayerData _buildingOwner) { // gets current build type
		BuildingValueNode tempBuilding = _buildingOwner.GetPlayerDataHandler().GetBuildingValues(BuildingType.GetFileID());
		GetValues(tempBuilding);
	}
	
	/// <summary>
	/// Loads the values of the given type instead, using its proto building file id.
	/// </summary>
	public virtual void GetBuildingValues(PlayerData _buildingOwner, BuildingType _type) { // gets build update 
		BuildingValueNode tempBuilding = _buildingOwner.GetPlayerDataHandler().GetBuildingValues(BuildingType.GetProtoBuildingFileID(_type));
		GetValues(tempBuilding);
	}
	
	/// <summary>
	/// Copies every stat from the value node. The lists are assigned by reference, so this building
	/// shares the node's list objects. Energy fields come from the node's Power_* values.
	/// </summary>
	public void GetValues(BuildingValueNode _building) {
		name = _building.name;
        ID = _building.ID;
        Tooltip = _building.tooltip;
        icon = _building.icon;
        
        Visibility = _building.Visibility;
	    Building_size_radius = _building.Building_size_radius;
	    Building_range_radius = _building.Building_range_radius;
	            
	    // Rescales so the building's world size on each axis becomes Scale. With a lossy scale of
	    // 2, a local scale of 1 and Scale 10, the factor is 5, the local scale becomes 5 and the
	    // world scale becomes 10.
	    Vector3 scaleAmount = new Vector3(_building.Scale/gameObject.transform.lossyScale.x,_building.Scale/gameObject.transform.lossyScale.y,_building.Scale/gameObject.transform.lossyScale.z);
	    gameObject.transform.localScale = Vector3.Scale(gameObject.transform.localScale,scaleAmount);
	            
	    Material_cost_build = _building.Material_cost_build;
	    Material_cost_turn = _building.Material_cost_turn;
	    Material_cost_repair = _building.Material_cost_repair;
	    Material_cost_use = _building.Material_cost_use;
	    Material_extract_type1_turn = _building.Material_extract_type1_turn;
	    Material_extract_type2_turn = _building.Material_extract_type2_turn;
	    Material_extract_type3_turn = _building.Material_extract_type3_turn;
	    Material_yield_turn = _building.Material_yield_turn;
	    Material_yield_use = _building.Material_yield_use;
	    Material_yield_sell = _building.Material_yield_sell;
	            
	    Energy_cost_build = _building.Power_cost_build;
	    Energy_cost_turn = _building.Power_cost_turn;
	    Energy_cost_use = _building.Power_cost_use;
	    Energy_cost_repair = _building.Power_cost_repair;
	    Energy_yield_turn = _building.Power_yield_turn;
	    Energy_yield_use = _building.Power_yield_use;
	    Energy_yield_sell = _building.Power_yield_sell;
	            
	    Intel_yield_turn = _building.Intel_yield_turn;
	    Intel_yield_use = _building.Intel_yield_use;
	    Counterintel_yield_turn = _building.Counterintel_yield_turn;
	    Counterintel_yield_use = _building.Counterintel_yield_use;
	            
	    Power_requirement = _building.Power_requirement;
	    Power_connectors = _building.Power_connectors;
	    Power_range_radius = _building.Power_range_radius;
	    Power_multiplier = _building.Power_multiplier;
	    Powergrid_connection_delay = _building.Powergrid_connection_delay;
	    Powergridline_min_size = _building.Powergrid_min_line_size;
	    Powergridline_max_size = _building.Powergrid_max_line_size;
	            
	    Defence_modifier_railgun = _building.Defence_modifier_railgun;
	    Defence_modifier_laser = _building.Defence_modifier_laser;
	    Defence_modifier_missile = _building.Defence_modifier_missile;
	            
	    Built_on_land = _building.Built_on_land;
	    Built_on_water = _building.Built_on_water;
	            
	    techReqIDList = _building.techReqIDList;
	    buildReqIDList = _building.buildReqIDList;
	    projectReqIDList = _building.projectReqIDList;
	    upgrades = _building.validUpgradesList;
	    
	    // ruins values:
	    Ruins_remove_cost_energy = _building.Ruins_remove_cost_energy;
	    Ruins_remove_cost_material = _building.Ruins_remove_cost_material;
	    Unique_buildings = _building.Unique_buildings;
		
		// Start values are applied only on the first load. Later loads, such as for upgrades, keep
		// current health, condition and turn counts.
		if(!m_startValuesSet){
			Hitpoints = _building.Hitpoints;
		    Condition = _building.Condition;
			m_startValuesSet = true;
		    Construction_turns = _building.Construction_turns;
		    Ruins_turns = _building.Ruins_turns;
		}
	}

	/// <summary>
	/// Returns the larger power range of the two buildings, reading BaseBuilding and
	/// BuildingCityScript ranges on each. With ranges 40 and 60 it returns 60, and it returns 0 if
	/// neither object has either component.
	/// </summary>
	public float GetLongerPowerGridDistance(GameObject _b1, GameObject _b2)
	{
		float retValue = 0.0f;
		
		if(_b1.GetComponent<BaseBuilding>()) {
			retValue = _b1.GetComponent<BaseBuilding>().Power_range_radius;
		}
		if(_b1.GetComponent<BuildingCityScript>() && _b1.GetComponent<BuildingCityScript>().Power_range_radius > retValue) {
			retValue = _b1.GetComponent<BuildingCityScript>().Power_range_radius;
		}
		
		if(_b2.GetComponent<BaseBuilding>() && _b2.GetComponent<BaseBuilding>().Power_range_radius > retValue) {
			retValue = _b2.GetComponent<BaseBuilding>().Power_range_radius;
		}
		if(_b2.GetComponent<BuildingCityScript>() && _b2.GetComponent<BuildingCityScript>().Power_range_radius > retValue) {
			retValue = _b2.GetComponent<BuildingCityScript>().Power_range_radius;
		}
		
		return retValue;
	}
	
	/// <summary>
	/// Debug output only. Cities and under-construction buildings are skipped unless their flag is
	/// set, and upgrades are listed only for the other kinds, the only ones given upgrade slots.
	/// Health prints as start value first, then current.
	/// </summary>
	public void PrintBuildingStats(bool _printCities, bool _printUC)
	{
		if(!_printCities && GetComponent<BuildingCityScript>() != null) {
			return;
		}
		if(!_printUC && GetComponent<BuildingUnderConstScript>() != null) {
			return;
		}
		string stringBuffer = string.Empty;
		if(GetComponent<BuildingUnderConstScript>() == null && GetComponent<BuildingCityScript>() == null) {
			for(int i = 0; i < m_currentUpgrades.Length; i++) {
				if(m_currentUpgrades[i] != null) {
					stringBuffer += m_currentUpgrades[i].Name + " Active: " + m_currentUpgrades[i].Active + "\n";
				}
			}
		}
		Debug.Log(name
		          + " Stats:\n" + "---------- " + "\nHealth   : " + StartHealth + " / " + Hitpoints
		          + "\nStealth  : " + Visibility + "\n---------- "
		          + "\nEnrg D   : " + Energy_cost_turn + "\nEnrg Y   : " + Energy_yield_turn + "\n---------- "
		          + "\nMatrl D  : " + Material_cost_turn + "\nMatrl Y  : " + Material_yield_turn
		          + "\nMatrl E  : " + Material_extract_type1_turn + "\n---------- " + "\nIntel    : " + Intel_yield_turn
		          + "\nC_Intel  : " + Counterintel_yield_turn + "\n---------- " + "\nUpgrades:\n" + stringBuffer
		          );
	}
	
	public bool IsBuildingActive() {
		return m_isActive;
	}
	/// <summary>
	/// Only clears the active flag and logs.
	/// </summary>
	public void DisableBuilding() {
		m_isActive = false;
		Debug.Log("disabeling building for upgrade duration, SETUP UC ICON!!");
	}
	public void ActivateBuilding() {
		m_isActive = true;
		Debug.Log("building reactivated, RESTORE NORMAL ICON!!");
	}
	
	/// <summary>
	/// Refreshes the health icon and notifies the game manager after upgrades arrive over the
	/// network.
	/// </summary>
	public void UpdateUpgradesOverNetwork() {
		BuildingWorldIcon.GetComponent<BuildingIconScript>().UpdateBuildingHealth(Hitpoints);
		GameManager.GetCurrentGameManager.BuildingHasNewUpgrades(gameObject);
	}
}
