using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using ServiceStack.Text;

namespace Interplanetary
{
	class ActionPhaseSimulation
	{
		float m_actionPhaseAge;
		float m_timeStampOfPreviousSyncUpdate;
		float m_timeStampOfPreviousShooting;
		Stopwatch m_clock;
		int m_millisecondsSpentProcessing;

		List<WeaponShotInfo> m_shots;
		List<GameObject> m_projectilesToTrack;
		BuildingCollection m_buildings;
		IDStore m_projectileIds;
		Dictionary<float, List<ProjectileDestructionData>> m_projectileDestructionData;
		Dictionary<Identifier, SubprojectileSplit> m_subprojectileSplitData;

		List<GameObject> m_planetsToTrack;
		List<ObjectState> m_planetStatesAtBeginning;
		List<ObjectState> m_planetStatesAfterPreviousSimulation;
		Dictionary<string, string> m_serializedTimeStampedObjectStates;
		string m_serializedStateAtEndOfActionPhase;
		float m_previousActionPhaseLenght;

		Dictionary<Identifier, Dictionary<Identifier, int>> m_buildingDamage;
		Log m_logger;

		public ActionPhaseSimulation (BuildingCollection buildings)
		{
			UnityEngine.Debug.Log("simulator initialization.");
			m_actionPhaseAge = float.MaxValue;
			m_timeStampOfPreviousSyncUpdate = 0.0f;
			m_timeStampOfPreviousShooting = -1.0f;
			ActionPhaseEndingTime = 0.0f;
			m_clock = new Stopwatch();
			m_millisecondsSpentProcessing = 0;
			m_previousActionPhaseLenght = 0.0f;
			m_shots = new List<WeaponShotInfo>();
			m_projectilesToTrack = new List<GameObject>();
			m_buildings = buildings;
			m_projectileIds = new IDStore();
			m_projectileDestructionData = new Dictionary<float, List<ProjectileDestructionData>>();
			m_subprojectileSplitData = new Dictionary<Identifier, SubprojectileSplit>();
			m_planetsToTrack = new List<GameObject>();
			m_planetStatesAtBeginning = new List<ObjectState>();
			m_planetStatesAfterPreviousSimulation = new List<ObjectState>();
			m_serializedTimeStampedObjectStates = new Dictionary<string, string>();
			m_serializedStateAtEndOfActionPhase = string.Empty;
			m_buildingDamage = new Dictionary<Identifier, Dictionary<Identifier, int>>();
			m_logger = new Log("action_phase_projectiles");
		}

		public float ActionPhaseEndingTime { get; private set; }
		public int ProjectileCount { get { return m_projectilesToTrack.Count; } }

		public BuildingCollection GetBuildingCollection()
		{
			return m_buildings;
		}

		public void StartSimulatingActionPhase (List<WeaponShotInfo> shots, List<GameObject> existingProjectiles)
		{
			if (m_planetsToTrack.Count <= 0)
			{
				m_planetsToTrack = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetPlanetList();
			}

			m_actionPhaseAge = 0.0f;
			m_millisecondsSpentProcessing = 0;
			m_timeStampOfPreviousSyncUpdate = m_actionPhaseAge;
			m_planetStatesAtBeginning = createCurrentPlanetStateData();
			m_planetStatesAfterPreviousSimulation.Clear();
			m_planetStatesAfterPreviousSimulation.AddRange(m_planetStatesAtBeginning);

			m_shots = shots;
			foreach(WeaponShotInfo shot in m_shots)
			{
				// Every new shot takes a fresh ID before any projectile exists, so the IDs are
				// fixed before simulation. destroyProjectile returns them to the store.
				shot.ProjectileID = m_projectileIds.GetNextAvailableID();
			}

			foreach (GameObject projectile in existingProjectiles)
			{
				// The live projectile is cloned so the simulation can move the copy without
				// disturbing the visible one.
				GameObject copyProjectile = (GameObject)GameObject.Instantiate(projectile, projectile.transform.position, projectile.transform.rotation);

				copyProjectile.renderer.enabled = false;
				BaseProjectile baseProjectile = copyProjectile.GetComponent<BaseProjectile>();

				if (baseProjectile != null)
				{
					baseProjectile.SetParticlesOn(false);

					BaseProjectile previousProjectileMovement = projectile.GetComponent<BaseProjectile>();
					// This rewinds the live projectile by the length of the previous phase before
					// its values are read. The copy then starts from that reset route.
					previousProjectileMovement.ProjectileRouteReset(m_previousActionPhaseLenght);

					baseProjectile.SetProjectileValues
					(
						previousProjectileMovement.GetVelocity(), 
						true, 
						previousProjectileMovement.OriginOwnerNetworkID, 
						previousProjectileMovement.OriginWeaponNetworkID, 
						previousProjectileMovement.OriginPlanetNetworkID, 
						previousProjectileMovement.ProjectileNetworkID,
						previousProjectileMovement.SurfaceTarget
					);
					baseProjectile.setupProjectile(previousProjectileMovement.OriginOwnerNetworkID);
					baseProjectile.FlightDuration = previousProjectileMovement.FlightDuration;
					baseProjectile.FlightDurationAtStart = previousProjectileMovement.FlightDurationAtStart;

					// Each tracked projectile must unsubscribe when destroyed. Otherwise this
					// simulator keeps receiving its damage events.
					baseProjectile.BuildingHit += registerBuildingDamage;

					m_projectilesToTrack.Add(copyProjectile);
				}
				else
				{
					m_logger.BufferDebug("Tried to start tracking simulating action phase with a projectile that has no BaseProjectile or derived component attached. Was it forgotten to add the component to a projectile's prefab?");
				}
			}

			// Shots due at age 0 are fired immediately, before any movement step.
			shootShotsForPointInTime(m_actionPhaseAge);
			m_timeStampOfPreviousShooting = m_actionPhaseAge;
		}

		private void shootShotsForPointInTime(float timeStamp)
		{
			foreach(WeaponShotInfo shot in m_shots)
			{
				// The half-open window (previous, timeStamp] fires each shot exactly once as time
				// advances. A shot with delay 0 fires at start because the previous timestamp
				// begins at -1.
				if (shot.ShootingDelay <= timeStamp && shot.ShootingDelay > m_timeStampOfPreviousShooting)
				{
					shoot(shot);
				}
			}
		}

		private void shoot(WeaponShotInfo shot)
		{
			GameObject building = m_buildings.GetBuilding(shot.ownerId, shot.WeaponId);
			GameObject projectile = building.GetComponent<BuildingWeaponSystemScript>().Shoot(shot);

			projectile.renderer.enabled = false;
			m_projectilesToTrack.Add(projectile);

			BaseProjectile baseProjectile = projectile.GetComponent<BaseProjectile>();

			if (baseProjectile != null)
			{
				baseProjectile.SetParticlesOn(false);
				baseProjectile.BuildingHit += registerBuildingDamage;
			}
			else
			{
				m_logger.LogDebug("Shot a projectile that doesn't have a BaseProjectile or derived component attached. Did someone forget to add the component to a projectile's prefab?");
			}
		}

		private void registerBuildingDamage(Identifier buildingOwnerId, Identifier buildingNetworkId, int damageAmount)
		{
			if (!m_buildingDamage.ContainsKey(buildingOwnerId))
			{
				m_buildingDamage.Add(buildingOwnerId, new Dictionary<Identifier, int>());
			}

			if (!m_buildingDamage[buildingOwnerId].ContainsKey(buildingNetworkId))
			{
				m_buildingDamage[buildingOwnerId].Add(buildingNetworkId, 0);
			}

			// Avoid overflow on dual simulator level.
			if (int.MaxValue - damageAmount > m_buildingDamage[buildingOwnerId][buildingNetworkId])
			{
				m_buildingDamage[buildingOwnerId][buildingNetworkId] += damageAmount;
			}
			else
			{
				m_buildingDamage[buildingOwnerId][buildingNetworkId] = int.MaxValue;
			}
		}

		public float Simulate(float timeStep, float timeAllowedToSpend)
		{
			// Assign planet transforms for the simulated one, as the real one might've changed during waiting gap between action phases.
			applyPlanetStateData(m_planetStatesAfterPreviousSimulation);

			float intialTimeStamp = m_actionPhaseAge;

			m_clock.Start();

			// Each pass advances by whole Time.fixedDeltaTime steps until at least timeStep has
			// passed, so the age can overshoot timeStep by up to one fixed step. The loop can also
			// leave early when the processing budget runs out.
			while(m_actionPhaseAge - intialTimeStamp < timeStep)
			{
				m_actionPhaseAge += Time.fixedDeltaTime;
				// Elapsed is never reset inside the loop, so it already holds the whole running
				// total in milliseconds for this call.
				m_millisecondsSpentProcessing = (int)m_clock.ElapsedMilliseconds;

				foreach (GameObject planet in m_planetsToTrack)
				{
					planet.GetComponent<CelestialBody>().Move(Time.fixedDeltaTime);
				}

				List<GameObject> projectilesToDestroy = new List<GameObject>();

				foreach (GameObject projectile in m_projectilesToTrack)
				{
					BaseProjectile baseProjectile = projectile.GetComponent<BaseProjectile>();

					if (baseProjectile != null)
					{
						baseProjectile.SimulateMovement(Time.fixedDeltaTime);

						// SweepTestAll("direction") is necessary for the detection.
						// Small enough epsilon value prevents inaccurate collisions.
						RaycastHit[] hits = projectile.GetComponent<Rigidbody>().SweepTestAll(new Vector3(0.0f, 1.0f, 0.0f), float.Epsilon);

						// Set this variable to a possible celestial body the projectile hit.
						// This communicates the ID of the collided celestial body in the destruction packet.
						// If the projectile isn't destroyed, or it doesn't hit a body, or it hits a building, this remains null.
						GameObject celestialBodyHit = null;

						// Pass every collision to the projectile.
						foreach (RaycastHit collisionEvent in hits) // Not so many events should happen sequently, but because of the possibility, it's safer to handle them all.
						{
							Collider colliderHit = collisionEvent.collider;
							GameObject gameObjectHit;

							SubprojectileSplit split = baseProjectile.ResolveCollision(colliderHit, out gameObjectHit);

							// Save subprojectile split positions to be passed to client simulators.
							if (split != null && split.Subprojectiles.Count > 0 && !m_subprojectileSplitData.ContainsKey(baseProjectile.ProjectileNetworkID))
							{
								m_subprojectileSplitData.Add(baseProjectile.ProjectileNetworkID, split);
							}

							// The last non-null hit object in the sweep wins when several are hit
							// in one step.
							if (gameObjectHit != null)
							{
								celestialBodyHit = gameObjectHit;
							}
						}

						// A projectile is removed either when it reports itself dead or when its
						// remaining flight time runs out, whichever comes first.
						if (baseProjectile.IsAlive == false || baseProjectile.FlightDuration <= 0.0f)
						{
							projectilesToDestroy.Add(projectile);

							// Planet explosion radius is the same as the death explosion.
							ExplosionType destructionType = baseProjectile.DeathExplosion;

							ProjectileDestructionData destructionData = null;

							// If the projectile hits a planet (or becomes too far from the star), create the destruction data including the hit planet explosion and the planet details.
							if (celestialBodyHit != null)
							{
								CelestialBody planetComponent = celestialBodyHit.GetComponent<CelestialBody>();

								if (planetComponent != null)
								{
									destructionData = new ProjectileDestructionData(
										// Currently it's the projectile's position - may require adjusting to suit diffent projectiles.
										projectile.transform.position,
										// Current id is used for linking the timing of the projectile death back to the projectile to client simulators.
										baseProjectile.ProjectileNetworkID,
										destructionType,
										planetComponent.PlanetNetworkID);
								}
							}

							// If the projectile didn't hit a planet, the projectile data is incomplete and the planet portion of the data is left out.
							if (destructionData == null)
							{
								destructionData = new ProjectileDestructionData(
									// Currently it's the projectile's position - may require adjusting to suit diffent projectiles.
									projectile.transform.position,
									// Current id is used for linking the timing of the projectile death back to the projectile to client simulators.
									baseProjectile.ProjectileNetworkID,
									destructionType);
							}

							// Catch the point in time when the core action phase should destroy the projectile.
							if (m_projectileDestructionData.ContainsKey(m_actionPhaseAge))
							{
								m_projectileDestructionData[m_actionPhaseAge].Add(destructionData);
							}
							else
							{
								List<ProjectileDestructionData> projectileData = new List<ProjectileDestructionData>();
								projectileData.Add(destructionData);
								m_projectileDestructionData.Add(m_actionPhaseAge, projectileData);
							}
						}
					}
					else
					{
						m_logger.LogDebug("Tried to simulate a projectile that doesn't have a BaseProjectile or derived component attached in ActionPhaseProjectile.Simulate(...).");
					}
				}

				// Removal happens after the loop over m_projectilesToTrack, because removing while
				// enumerating that list would throw.
				foreach (GameObject deadProjectile in projectilesToDestroy)
				{
					destroyProjectile(deadProjectile);
				}

				// A snapshot is stored at most once per simulated second of phase age.
				if(m_actionPhaseAge - m_timeStampOfPreviousSyncUpdate >= 1.0f)
				{
					storeCurrentGameState();
					m_timeStampOfPreviousSyncUpdate = m_actionPhaseAge;
				}

				// Shots fire after movement and removal, so a newly fired projectile first moves
				// on the next step.
				shootShotsForPointInTime(m_actionPhaseAge);
				m_timeStampOfPreviousShooting = m_actionPhaseAge;

				// timeAllowedToSpend is in seconds, and the accumulated count is in milliseconds.
				// A budget of 0.05 allows 50 accumulated milliseconds before the loop breaks.
				if (m_millisecondsSpentProcessing > timeAllowedToSpend * 1000.0f)
				{
					break; // Move on to produce packets & give server time to process.
				}
			}

			// Give server "buffer" to process stuff.
			float logDuration = m_actionPhaseAge - (intialTimeStamp + timeStep);
			float offset = -1.0f * logDuration;

			// Store planet transforms for the next simulation, as we want every simulation start from the same positions.
			m_planetStatesAfterPreviousSimulation = createCurrentPlanetStateData();

			// Rollback to transforms that the planets had before the simulation started.
			applyPlanetStateData(m_planetStatesAtBeginning);

			m_millisecondsSpentProcessing = 0;
			m_clock.Reset();

			// The two negations cancel, so this returns logDuration unchanged.
			return -offset;
		}

		private void applyPlanetStateData(List<ObjectState> planetStates)
		{
			foreach (ObjectState planetState in planetStates)
			{
				ObjectState _state = planetState;

				// Find returns null if no tracked planet has this ID, and the next line would then
				// throw. Each stored state must match a tracked planet.
				GameObject gObject = m_planetsToTrack.Find(_trackedPlanet => _trackedPlanet.GetComponent<CelestialBody>().PlanetNetworkID == _state.ObjectNetworkID);
				gObject.transform.position = _state.GlobalPosition;
				gObject.transform.rotation = _state.Rotation;
			}
		}

		private void destroyProjectile(GameObject projectile)
		{
			BaseProjectile baseProjectile = projectile.GetComponent<BaseProjectile>();

			if (baseProjectile != null)
			{
				baseProjectile.BuildingHit -= registerBuildingDamage;
				Identifier projectileId = baseProjectile.ProjectileNetworkID;
				m_projectileIds.StopUsingID(projectileId);
			}
			else
			{
				m_logger.LogDebug("Attempted to destroy a projectile that does not have the BaseProjectile script attached.");
			}

			// Removing the projectile from the tracking list before destroying it keeps it out of
			// later steps and snapshots, since Destroy only takes effect at the end of the frame.
			m_projectilesToTrack.Remove(projectile);
			GameObject.Destroy(projectile);
		}

		private void storeCurrentGameState()
		{
			string serializedGameState = createSerializedCurrentStateData();

			string serializedTimeStamp = JsonSerializer.SerializeToString<float>(m_actionPhaseAge);

			// Timestamps are serialized floats, so two snapshots at the same age collide. Only the
			// first one is kept.
			if(!m_serializedTimeStampedObjectStates.ContainsKey(serializedTimeStamp))
			{
				m_serializedTimeStampedObjectStates.Add(serializedTimeStamp, serializedGameState);
			}
			else
			{
				m_logger.BufferDebug("Attempted to save object states for a point in time that's already saved.");
			}
		}

		private string createSerializedCurrentStateData()
		{
			List<ObjectState> projectileStates = createCurrentProjectileStateData();
			string projectileSyncPacketData = JsonSerializer.SerializeToString<List<ObjectState>>(projectileStates);

			List<ObjectState> planetStates = createCurrentPlanetStateData();
			string planetSyncPacketData = JsonSerializer.SerializeToString<List<ObjectState>>(planetStates);

			Dictionary<string, string> gameState = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			gameState.Add("projectile_sync", projectileSyncPacketData);
			gameState.Add("planet_sync", planetSyncPacketData);
			string serializedGameState = JsonSerializer.SerializeToString<Dictionary<string, string>>(gameState);

			return serializedGameState;
		}

		private List<ObjectState> createCurrentProjectileStateData()
		{
			List<ObjectState> objectStates = new List<ObjectState>();

			foreach (GameObject trackedProjectile in m_projectilesToTrack)
			{
				BaseProjectile baseProjectile = trackedProjectile.GetComponent<BaseProjectile>();
				// This assumes every tracked projectile has a BaseProjectile. A projectile without
				// one throws here.
				ObjectState projectileState = new ObjectState(baseProjectile.ProjectileNetworkID, trackedProjectile.transform.position, trackedProjectile.transform.localPosition, trackedProjectile.transform.rotation, baseProjectile.GetVelocity());
				objectStates.Add(projectileState);
			}

			return objectStates;
		}

		private List<ObjectState> createCurrentPlanetStateData()
		{
			List<ObjectState> objectStates = new List<ObjectState>();

			foreach (GameObject trackedPlanet in m_planetsToTrack)
			{
				CelestialBody planetScript = trackedPlanet.GetComponent<CelestialBody>();
				ObjectState planetState = new ObjectState(planetScript.PlanetNetworkID, trackedPlanet.transform.position, trackedPlanet.transform.localPosition, trackedPlanet.transform.rotation, Vector3.zero);
				objectStates.Add(planetState);
			}

			return objectStates;
		}

		public void EndSimulation()
		{
			// Apply the latest simulated positions so the end state reflects where the simulation
			// reached, not the start of the phase.
			applyPlanetStateData(m_planetStatesAfterPreviousSimulation);

			// Save current state as everything might not be 100% the same as at the end of actual action phase even though 
			// they're based on same ID store results if the real action phase ends midway through the simulation.
			m_serializedStateAtEndOfActionPhase = createSerializedCurrentStateData();

			// Destroyed copies are not returned to the ID store here. m_projectilesToTrack is
			// cleared afterwards instead of being changed inside this loop.
			foreach (GameObject projectile in m_projectilesToTrack)
			{
				destroyProjectileSimulationInstance(projectile);
			}

			applyPlanetStateData(m_planetStatesAtBeginning);

			// The ending time adds a 0.1 second margin after the final simulated age.
			ActionPhaseEndingTime = m_actionPhaseAge + 0.1f;
			// The next StartSimulatingActionPhase uses this length to rewind carried-over
			// projectiles.
			m_previousActionPhaseLenght = m_actionPhaseAge;
			// MaxValue marks that no phase is running until the next start resets the age to 0.
			m_actionPhaseAge = float.MaxValue;
			m_timeStampOfPreviousSyncUpdate = 0.0f;
			m_timeStampOfPreviousShooting = -1.0f;
			m_millisecondsSpentProcessing = 0;

			m_projectilesToTrack.Clear();
			m_planetStatesAfterPreviousSimulation.Clear();
		}

		private void destroyProjectileSimulationInstance(GameObject projectile)
		{
			BaseProjectile baseProjectile = projectile.GetComponent<BaseProjectile>();

			if (baseProjectile != null)
			{
				baseProjectile.BuildingHit -= registerBuildingDamage;
			}
			else
			{
				m_logger.LogDebug("Attempted to stop using a simulation projectile that does not have the BaseProjectile script attached.");
			}
			GameObject.Destroy(projectile);
		}

		public string SerializeResults()
		{

			Dictionary<string, string> shotData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string serializedShotData = JsonSerializer.SerializeToString<List<WeaponShotInfo>>(m_shots);

			string serializedTimeStampedObjectStates = JsonSerializer.SerializeToString<Dictionary<string, string>>(m_serializedTimeStampedObjectStates);
			string projectileDestructionData = JsonSerializer.SerializeToString<Dictionary<float, List<ProjectileDestructionData>>>(m_projectileDestructionData);

			Dictionary<string, string> subprojectileSplits = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach(KeyValuePair<Identifier, SubprojectileSplit> split in m_subprojectileSplitData)
			{
				// Identifier keys are serialized to strings so the nested dictionaries can travel
				// as plain text.
				string serializedId = JsonSerializer.SerializeToString<Identifier>(split.Key);
				string serializedSplit = JsonSerializer.SerializeToString<SubprojectileSplit>(split.Value);

				subprojectileSplits.Add(serializedId, serializedSplit);
			}
			string serializedSubprojectileSplitData = JsonSerializer.SerializeToString<Dictionary<string, string>>(subprojectileSplits);

			Dictionary<string, Dictionary<string, string>> buildingDamage = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

			foreach (KeyValuePair<Identifier, Dictionary<Identifier, int>> owners in m_buildingDamage)
			{
				string serializedOwnerId = JsonSerializer.SerializeToString<Identifier>(owners.Key);

				if (!buildingDamage.ContainsKey(serializedOwnerId))
				{
					buildingDamage.Add(serializedOwnerId, new Dictionary<string, string>());
				}

				Dictionary<Identifier, int> damageInfos = m_buildingDamage[owners.Key];

				foreach (KeyValuePair<Identifier, int> actualDamage in damageInfos)
				{
					string serializedBuildingId = JsonSerializer.SerializeToString<Identifier>(actualDamage.Key);
					string serializedDamageAmount = JsonSerializer.SerializeToString<int>(actualDamage.Value);

					buildingDamage[serializedOwnerId].Add(serializedBuildingId, serializedDamageAmount);
				}
			}
			string serializedBuildingDamage = JsonSerializer.SerializeToString<Dictionary<string, Dictionary<string, string>>>(buildingDamage);

			// Give action phase server infos on which shots the simulation shot.
			shotData.Add("weapon_shot", serializedShotData);
			// Give gamestates from every point in time related to a projectile.
			shotData.Add("game_state", serializedTimeStampedObjectStates);
			// Give projectile destruction timings. When and what projectiles should be crushed on to what.
			shotData.Add("projectile_destruction", projectileDestructionData);
			// Give info on what was the amount of damage buildings took.
			shotData.Add("building_damage", serializedBuildingDamage);
			// Give state of the actual action phase at the end of the simulated stage. Needs to be included to prevent cases where actual action phase ends before server receives results from the simulation.
			shotData.Add("action_phase_end_state", m_serializedStateAtEndOfActionPhase);
			// The split entry is included only when at least one split was recorded. Readers must
			// treat it as optional.
			if(m_subprojectileSplitData.Count > 0)
			{
				//Give the subprojectile positions of possibly split projectiles.
				shotData.Add("subprojectile_split", serializedSubprojectileSplitData);
			}

			string serializedSimulationActivities = JsonSerializer.SerializeToString<Dictionary<string, string>>(shotData);
			return serializedSimulationActivities;
		}

		/// <summary>
		/// Clears only the per-phase results. Tracked planets, the ID store and the previous phase
		/// length carry over between phases.
		/// </summary>
		public void CleanUp()
		{
			m_serializedTimeStampedObjectStates.Clear();
			m_shots.Clear();
			m_projectileDestructionData.Clear();
			m_buildingDamage.Clear();
			m_subprojectileSplitData.Clear();
		}
	}
}
