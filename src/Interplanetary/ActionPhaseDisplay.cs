using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using ServiceStack.Text;

using Interplanetary.Internal;

namespace Interplanetary
{
	/// <summary>
	/// Displays all results of an action phase one by one.
	/// </summary>
	internal class ActionPhaseDisplay
	{
		/// <summary>
		/// Seconds since the displayed action phase started. Set to float.MaxValue after clean-up,
		/// so any timed event compared against it counts as already due.
		/// </summary>
		private float m_actionPhaseAge;

		/// <summary>
		/// List of weapon shots to be displayed in this action phase. Shots are removed from this list once they have been fired.
		/// </summary>
		private List<WeaponShotInfo> m_shots;

		/// <summary>
		/// When performing a shot, we get a projectile prefab instance that we store her, so we can track the movement of the resulting projectile.
		/// </summary>
		private List<GameObject> m_projectilesToTrack;

		/// <summary>
		/// List of building GameObjects in the solar system which are being watched by the action phase display.
		/// </summary>
		private BuildingCollection m_buildings;

		/// <summary>
		/// Projectile states keyed by action phase time. Every entry whose key is at or before the
		/// current age is applied once and then removed.
		/// </summary>
		private Dictionary<float, List<ObjectState>> m_timeStampedProjectileStates;
		/// <summary>
		/// Destruction events keyed by action phase time. Entries are applied once their key is
		/// reached and then removed, so each projectile is exploded and destroyed at most once.
		/// </summary>
		private Dictionary<float, List<ProjectileDestructionData>> m_projectileDestructionData;
		/// <summary>
		/// Split data keyed by the network ID of the projectile that splits. Entries are not
		/// removed while the phase runs, so hiding the renderer is what stops a split from
		/// repeating.
		/// </summary>
		private Dictionary<Identifier, SubprojectileSplit> m_subprojectileData;
		/// <summary>
		/// Authoritative final projectile states, applied in EndActionPhase to cover for any timed
		/// states that were missed.
		/// </summary>
		private List<ObjectState> m_projectileStatesAtEndOfActionPhase;

		/// <summary>
		/// Filled from the solar system the first time the display starts, and kept for later
		/// phases while it is non-empty.
		/// </summary>
		private List<GameObject> m_planetsToTrack;
		private Dictionary<float, List<ObjectState>> m_timeStampedPlanetStates;
		private List<ObjectState> m_planetStatesAtEndOfActionPhase;

		/// <summary>
		/// Damage per building, keyed first by owner ID and then by building ID. It is applied only
		/// at the end of the phase, not when the impacts are shown.
		/// </summary>
		private Dictionary<Identifier, Dictionary<Identifier, int>> m_buildingDamage;

		private Log m_logger;



		public ActionPhaseDisplay(BuildingCollection buildings)
		{
			m_actionPhaseAge = 0.0f;
			m_shots = new List<WeaponShotInfo>();
			m_projectilesToTrack = new List<GameObject>();

			m_buildings = buildings;

			m_timeStampedProjectileStates = new Dictionary<float, List<ObjectState>>();
			m_projectileDestructionData = new Dictionary<float, List<ProjectileDestructionData>>();
			m_projectileStatesAtEndOfActionPhase = new List<ObjectState>();
			m_subprojectileData = new Dictionary<Identifier, SubprojectileSplit>();

			m_planetsToTrack = new List<GameObject>();
			m_timeStampedPlanetStates = new Dictionary<float, List<ObjectState>>();
			m_planetStatesAtEndOfActionPhase = new List<ObjectState>();

			m_buildingDamage = new Dictionary<Identifier, Dictionary<Identifier, int>>();

			m_logger = new Log("action_phase_display");
		}



		public List<GameObject> Projectiles
		{
			get
			{
				return m_projectilesToTrack;
			}
		}



		public BuildingCollection GetBuildingColletion()
		{
			return m_buildings;
		}



		/// <summary>
		/// An action phase has occured and the simulation has started. This method is the first method for displaying an action phase (that occurred in the simulation).
		/// </summary>
		public void StartDisplayingActionPhase()
		{
			//Initializing list of planets to keep track of.
			if (m_planetsToTrack.Count <= 0)
			{
				// The planet list is taken once. Planets that appear later are not tracked until
				// this list is empty again.
				m_planetsToTrack = GameManager.GetCurrentGameManager.
					GetSolarSystem()
					.GetComponent<SolarSystemScript>().
					GetPlanetList();
			}

			//Particles on for projectiles.
			foreach (GameObject projectile in m_projectilesToTrack)
			{
				BaseProjectile proj_script = 
					projectile.GetComponent<BaseProjectile>();

				if (proj_script != null)
				{
					proj_script.Active = true;
					proj_script.SetParticlesOn(true);
				}
			}

			//Start the action phase and shoot any shots for the starting moment in action phase i.e. time = 0.
			m_actionPhaseAge = 0.0f;
			// Shots with a delay of zero or less have to fire now. UpdateDisplay only fires them
			// after the age has advanced.
			shootShotsForPointInTime(m_actionPhaseAge);
		}



		/// <summary>
		/// Shoots all the shots scheduled to be performed in the simulated action phase for the current moment in the action phase (was requested by the server).
		/// </summary>
		/// <param name="timeStamp">The time in the action phase for which to shoot shots for.</param>
		private void shootShotsForPointInTime(float timeStamp)
		{
			#region First, gather a list of shots that should be fired

			List<WeaponShotInfo> processedShots = new List<WeaponShotInfo>();
			foreach (WeaponShotInfo shot in m_shots)
			{
				// A shot fires on the first check where its delay has been reached, so it can fire
				// up to one frame late rather than being skipped.
				if (shot.ShootingDelay <= timeStamp)
				{
					shoot(shot);
					processedShots.Add(shot);
				}
			}

			// After shooting the shots which were scheduled to be shot, we remove them from the list of remaining shots to be shot. We only do this to save
			// performance; this list is iterated every iteration so smaller the better. We could potentially leave them there, since the delays for the shoots
			// should never be more than the action phase length but we save ourselves from very sporadic unknown edge cases.
			m_shots.RemoveAll(_shot => processedShots.Contains(_shot));
			#endregion
		}



		/// <summary>
		/// Gets the weapon script responsible for firing this shot and sets it off to do just that.
		/// </summary>
		/// <param name="shot">A shot that contains the needed information to locate the weapon that fired the shot.</param>
		private void shoot(WeaponShotInfo shot)
		{
			GameObject go = 
				m_buildings.GetBuilding(shot.ownerId, shot.WeaponId);
			

			// GetBuilding returning null for an unknown owner or weapon ID would throw here,
			// because go is not checked.
			BuildingWeaponSystemScript bws = go.GetComponent<BuildingWeaponSystemScript>();
			if (bws != null)
			{
				//Get a reference to the projectile prefab instance that is fired.
				GameObject projectilePrefabInstance = bws.Shoot(shot);
				bws.PlayShootingSound();

				BaseProjectile projectileScript = 
					projectilePrefabInstance.GetComponent<BaseProjectile>();

				//Projectile set into motion. This also starts a particle system that's attached
				//to a prefab definition for any projectile.
				if (projectileScript != null)
				{
					projectileScript.SetParticlesOn(true);
					projectileScript.Active = true;
				}

				// Tracking the instance lets timed states, splits and destructions find it by
				// ProjectileNetworkID later.
				m_projectilesToTrack.Add(projectilePrefabInstance);
			}
		}



		/// <summary>
		/// Updates everything that should be displayed in the moment of the action phase that is specified by the parameter.
		/// </summary>
		/// <param name="deltaTime">The change in action phase's age in seconds</param>
		public void UpdateDisplay(float deltaTime)
		{
			// The age advances before anything is applied, so all events with timestamps up to and
			// including the new age are handled in this frame.
			m_actionPhaseAge += deltaTime;
			shootShotsForPointInTime(m_actionPhaseAge);
			applyObjectStateForPointInTime(m_actionPhaseAge);
			// Splits run before destructions within a frame. A projectile that splits hides its
			// renderer, and that makes a later destruction skip the explosion while still
			// destroying the object.
			applySubprojectileSplitDataForCurrentProjectiles();
			applyProjectileDestructionForPointInTime(m_actionPhaseAge);
		}
		
		
		
		/// <summary>
		/// Move everything to correct places and orientations in the correct action phase timeframes.
		/// </summary>
		/// <param name="timeStamp">Point in time (i.e. action phase age) for which to apply movements for.</param>
		private void applyObjectStateForPointInTime(float timeStamp)
		{
			List<float> statesToRemove = new List<float>();

			//It is possible Projectile not to find some of the projectiles that have states due to the lag amount between actual syncing of the projectiles and inputting it.
			foreach (KeyValuePair<float, List<ObjectState>> state in m_timeStampedProjectileStates)
			{
				float key = state.Key;
				// Any stored key at or before the current time is applied, so after a frame hitch
				// several snapshots are applied in key order of enumeration and the last one
				// applied wins.
				if (key <= timeStamp)
				{
					List<ObjectState> states = state.Value;
					applyProjectileStates(states);
					statesToRemove.Add(key);
				}
			}

			// Keys are removed after the loop because changing a Dictionary while enumerating it
			// throws.
			foreach (float key in statesToRemove)
			{
				m_timeStampedProjectileStates.Remove(key);
			}

			statesToRemove.Clear();
			foreach (KeyValuePair<float, List<ObjectState>> state in m_timeStampedPlanetStates)
			{
				float key = state.Key;
				if (key <= timeStamp)
				{
					List<ObjectState> states = state.Value;
					applyPlanetStates(states);
					statesToRemove.Add(key);
				}
			}

			foreach (float key in statesToRemove)
			{
				m_timeStampedPlanetStates.Remove(key);
			}
		}



		/// <summary>
		/// Applies the state data of projectiles, i.e. positions, velocities and rotations.
		/// </summary>
		/// <param name="projectileStates">The list of projectile object states to apply.</param>
		private void applyProjectileStates(List<ObjectState> projectileStates)
		{
			foreach (ObjectState state in projectileStates)
			{
				ObjectState _state = state;
				// The lambda captures a per-iteration copy. In this version of C#, capturing the
				// foreach variable directly would share one variable across iterations.
				GameObject applicableProjectile = m_projectilesToTrack.Find(_trackedProjectile => _trackedProjectile.GetComponent<BaseProjectile>().ProjectileNetworkID == _state.ObjectNetworkID);

				if (applicableProjectile != null)
				{
					applicableProjectile.transform.position = _state.GlobalPosition;

					BaseProjectile projectileScript = applicableProjectile.GetComponent<BaseProjectile>();
					if (projectileScript != null)
					{
						projectileScript.SetVelocity(_state.Velocity);
					} else
					{
						m_logger.BufferDebug("Tried to update a projectile that doesn't have a BaseProjectile or derived script component attached. Was it forgotten to add a component to a projectile prefab?");
					}
				} else
				{
					m_logger.BufferDebug("Tried to update a projectile with network ID " + _state.ObjectNetworkID + ". Projectile with such ID was not found.");
				}
			}
		}



		/// <summary>
		/// Applies the state data of planets - in action phase planets are just moving in their orbits.
		/// </summary>
		/// <param name="planetStates">The list of planet object states to apply.</param>
		private void applyPlanetStates(List<ObjectState> planetStates)
		{
			foreach (ObjectState state in planetStates)
			{
				ObjectState _state = state;
				// Every tracked planet must have a CelestialBody, otherwise this lookup throws a
				// NullReferenceException.
				GameObject applicablePlanet = m_planetsToTrack.Find(_trackedPlanet => _trackedPlanet.GetComponent<CelestialBody>().PlanetNetworkID == _state.ObjectNetworkID);

				if (applicablePlanet != null)
				{
					applicablePlanet.transform.position = _state.GlobalPosition;
					applicablePlanet.transform.rotation = _state.Rotation;
				} else
				{
					m_logger.BufferDebug("Tried to update a planet with network ID " + _state.ObjectNetworkID + ". Planet with such ID was not found.");
				}
			}
		}



		/// <summary>
		/// Console debug print method for Action phase display's store of subproejctile splits.
		/// </summary>
		private void debugPrintSubprojectileSplits()
		{
			foreach (KeyValuePair<Identifier, SubprojectileSplit> splitData in m_subprojectileData)
			{
				SubprojectileSplit split = splitData.Value;
				Debug.Log("subprojectile split time: " + split.TimeOfSplit);
			}
		}



		/// <summary>
		/// Applies the subproejctile split timed events to the current living projectiles being watched.
		/// </summary>
		private void applySubprojectileSplitDataForCurrentProjectiles()
		{
			foreach (KeyValuePair<Identifier, SubprojectileSplit> splitData in m_subprojectileData)
			{
				Identifier _projectileId = splitData.Key;
				SubprojectileSplit split = splitData.Value;

				GameObject applicableProjectile = m_projectilesToTrack.Find(_trackedProjectile => _trackedProjectile.GetComponent<BaseProjectile>().ProjectileNetworkID == _projectileId);

				if (applicableProjectile != null)
				{
					BaseProjectile projectileScript = 
						applicableProjectile.GetComponent<BaseProjectile>();

					//If the current action phase age is inside the timeframe where this projectile should have been splitting (again if there was the chance...)
					if (split.TimeOfSplit <= m_actionPhaseAge && applicableProjectile.renderer.enabled)
					{
						//Split the projectile to the subprojectiles.
						List<SubprojectileData> subprojectilesToSpawn = split.Subprojectiles;
						for (int i = 0; i < subprojectilesToSpawn.Count; i++)
						{
							// The prefab check is repeated for each subprojectile, so a missing
							// prefab logs once per subprojectile.
							if (projectileScript.SubprojectilePrefab != null)
							{
								GameObject intendedCollisionBody = null;
								foreach (GameObject planetObj in m_planetsToTrack)
								{
									CelestialBody cb = planetObj.GetComponent<CelestialBody>();
									//Match with the planet ID.
									if (cb != null && cb.PlanetNetworkID == split.HitPlanetID)
									{
										intendedCollisionBody = planetObj;
										break;
									}
								}

								// Subprojectiles are spawned only when the hit planet is tracked.
								// Otherwise the parent still explodes and is hidden below, and no
								// children appear.
								if (intendedCollisionBody != null)
								{
									GameObject subprojectilePrefabInstance = 
										(GameObject)UnityEngine.Object.Instantiate(projectileScript.SubprojectilePrefab, 
										                        applicableProjectile.transform.position, 
										                        Quaternion.identity);
									subprojectilePrefabInstance.name = "subprojectile";				
									subprojectilePrefabInstance.transform.position = applicableProjectile.transform.position;
									
									Subprojectile subproj_script = subprojectilePrefabInstance.
										GetComponent<Subprojectile>();
									if (subproj_script != null)
									{
										subproj_script.SurfaceTarget = new SurfaceTargetingData(split.HitPlanetID, 
										                                                        subprojectilesToSpawn[i].DestinationRelativeToTarget, 
										                                                        intendedCollisionBody.transform.forward);

										subproj_script.TargetObject = intendedCollisionBody;

										// The subprojectile speed is fixed here and does not come
										// from the split data.
										subproj_script.Speed = 300.0f;

										subproj_script.Explosion = subprojectilesToSpawn[i].Explosion;
									}

									ParticleSystem particles = subprojectilePrefabInstance.GetComponent<ParticleSystem>();
									if (particles != null)
									{
										particles.Play();
									}
								}
							} else
							{
								m_logger.LogDebug("Trying to split into subprojectiles a projectile that did not have a subprojectile prefab assigned.");
							}
						}
						
						// The parent is hidden rather than destroyed, so its tracking entry stays
						// available for its destruction event.
						projectileScript.Explode(null, ExplosionType.SPLIT, false);
						projectileScript.SetParticlesOn(false);
						applicableProjectile.renderer.enabled = false;
					}
				}
			}
		}



		/// <summary>
		/// Applies the projectile destruction timed events (in other words collisions) so that the projectiles hit stuff in the right timing and at the right place in the solar system.
		/// </summary>
		/// <param name="timeStamp">The timestamp up to which to apply the destruction events, i.e. all timestamps before requested one are to be applied.</param>
		private void applyProjectileDestructionForPointInTime(float timeStamp)
		{
			//Store keys in here so no modification is done on the dictionary while iterating it.
			List<float> destructionEventsToRemove = new List<float>();

			//It is possible Projectile not to find some of the projectiles that have destruction events due to the lag amount between actual syncing of the projectiles and inputting it.

			foreach (KeyValuePair<float, List<ProjectileDestructionData>> destructionTimestampedEvent in m_projectileDestructionData)
			{
				float key = destructionTimestampedEvent.Key;
				if (key <= timeStamp)
				{
					//Apply destruction events.
					List<ProjectileDestructionData> destructionEvents = 
						destructionTimestampedEvent.Value;
					applyProjectileDestructionData(destructionEvents);

					//Store key to be cleared from the dictionary later, stores data at time = key in the waiting queue.
					destructionEventsToRemove.Add(key);
				}
			}

			foreach (float key in destructionEventsToRemove)
			{
				m_projectileDestructionData.Remove(key);
			}
		}



		/// <summary>
		/// Applies the projectile destruction events found in the list provided as a parameter.
		/// </summary>
		/// <param name="projectileDestructionData">The list of projectile destruction events to apply.</param>
		private void applyProjectileDestructionData(List<ProjectileDestructionData> projectileDestructionData)
		{
			foreach (ProjectileDestructionData destruction in projectileDestructionData)
			{
				ProjectileDestructionData _destruction = destruction;
				GameObject applicableProjectile = m_projectilesToTrack.Find(_trackedProjectile => _trackedProjectile.GetComponent<BaseProjectile>().ProjectileNetworkID == _destruction.ProjectileID);

				if (applicableProjectile != null)
				{
					BaseProjectile projectileScript = 
						applicableProjectile.GetComponent<BaseProjectile>();

					GameObject applicablePlanet = null;
					// An EMPTY_IDENTIFIER planet ID means the projectile hit no planet, so the
					// explosion is not attached to a body.
					if (_destruction.CollidedPlanetID != new Identifier(NetworkingConstants.EMPTY_IDENTIFIER))
					{
						foreach (GameObject planetObj in m_planetsToTrack)
						{
							CelestialBody cb = 
								planetObj.GetComponent<CelestialBody>();
							
							//Match with the planet ID.
							if (cb != null && 
							    cb.PlanetNetworkID == _destruction.CollidedPlanetID)
							{
								applicablePlanet = planetObj;
								break;
							}
						}
					}

					//Fix position;
					applicableProjectile.transform.position = _destruction.DestructionPosition;

					//Explode the projectile.
					//If the intended game object of the collision was found.
					if (projectileScript != null && applicableProjectile.renderer.enabled)
					{
						CelestialBody cb_script = null;
						if (applicablePlanet != null)
						{
							cb_script = applicablePlanet.GetComponent<CelestialBody>();
							projectileScript.Explode(cb_script, _destruction.Explosion, true);
						} else
						{
							projectileScript.Explode(null, _destruction.Explosion, false);
						}
					}

					//Remove from the action phase display.
					m_projectilesToTrack.Remove(applicableProjectile);
					UnityEngine.Object.Destroy(applicableProjectile);
				} else
				{
					m_logger.BufferDebug("Tried to destroy a projectile with ID " + _destruction + ". Projectile with such ID was not found.");
				}
			}
		}



		/// <summary>
		/// Skips forward in an already existing display timeline to a certain point in time, performing mandatory method calls.
		/// </summary>
		/// <param name="timeStamp">The point in time (in relation to action phase age) to skip forward to.</param>
		public void SkipForwardToPointInTime(float timeStamp)
		{
			//Shoot shots if some would be lost due to a skip forward.
			shootShotsForPointInTime(timeStamp);
			/*Apply all events and changes (missiles here shoot since the timestamp is so that those sync packages +
			 * sync day time checks trigger that day but there are no more after the 2 are handled, also the real time difference 
			 * between the time when we start displaying and the last time there was a package is lost so its still like 
			 * displaying a very old package and anyway it includes missiles shooting and such since those times are surpassed by the display*/
			applyObjectStateForPointInTime(timeStamp);
			// Splits are not applied here. They are caught up by the next UpdateDisplay, because
			// split entries are checked against the age and never removed.
			applyProjectileDestructionForPointInTime(timeStamp);

			// The age is set last. The age-based split check in the next update then uses the
			// skipped-to time.
			m_actionPhaseAge = timeStamp;
		}



		/// <summary>
		/// Ensures that the scene ends up in the correct state in spite of any latency, packet loss or sudden disruptions in network communication.
		/// </summary>
		public void EndActionPhase()
		{
			//Set correct positions, rotates to all moving planets and all moving projectiles.
			applyProjectileStates(m_projectileStatesAtEndOfActionPhase);
			// Final states override whatever timed snapshots left behind, which makes the end of
			// the scene consistent even when timed data was lost.
			applyPlanetStates(m_planetStatesAtEndOfActionPhase);
			
			// Damage is applied once, when the phase ends. m_buildingDamage is not cleared here
			// but is replaced by the next SetResultToDisplay.
			foreach (KeyValuePair<Identifier, Dictionary<Identifier, int>> buildingData in m_buildingDamage)
			{
				Identifier ownerID = buildingData.Key;
				Dictionary<Identifier, int> damageData = m_buildingDamage[buildingData.Key];

				foreach (KeyValuePair<Identifier, int> damage in damageData)
				{
					Identifier bID = damage.Key;
					int dmg = damage.Value;

					GameObject building =
						m_buildings.GetBuilding(ownerID, bID);

					if (building != null)
					{
						BaseBuilding bComponent =
							building.GetComponent<BaseBuilding>();

						if (bComponent != null)
						{
							bComponent.DamageBuilding(dmg);
						}
						else
						{
							m_logger.BufferError("GameObject did not have a BaseBuilding or derived component attached when trying to apply damage to a building. It shóuld have one, there is a bug on the loose.");
						}
					} else
					{
						m_logger.BufferError("Building was not found when trying to apply damage to it at the end of an action phase.");
					}
				}
			}

			//Stop all particle systems for remaining projectiles.
			foreach (GameObject projectile in m_projectilesToTrack)
			{
				BaseProjectile proj_script =
					projectile.GetComponent<BaseProjectile>();

				if (proj_script != null)
				{
					proj_script.SetParticlesOn(false);
					proj_script.Active = false;
				}
			}

			//Reset
			CleanUp();
		}



		/// <summary>
		/// Destroys all remaining projectiles, clears all action phase result data and readies this script for being reused.
		/// </summary>
		private void CleanUp()
		{
			//Destroy projectiles left in the displayed solar system.
			applyProjectileDestructionForPointInTime(float.MaxValue);

			// This runs after the destruction pass above, which applies every remaining event
			// whatever its time. Setting MaxValue makes any later timed check treat every event as due.
			m_actionPhaseAge = float.MaxValue;
			m_shots.Clear();
			m_timeStampedProjectileStates.Clear();
			m_timeStampedPlanetStates.Clear();
			m_projectileDestructionData.Clear();
			m_subprojectileData.Clear();
			m_projectileStatesAtEndOfActionPhase.Clear();
			m_planetStatesAtEndOfActionPhase.Clear();
		}



		/// <summary>
		/// Casts the serialized action phase result data on to the action phase display so that they can be displayed.
		/// </summary>
		/// <param name="serializedActionPhaseResults">The JSON formatted and serialized action phase result data from an authorized source, such as an action phase server instance.</param>
		public void SetResultToDisplay(string serializedActionPhaseResults)
		{
			// Only the timed state tables are cleared here. Other collections are replaced by
			// deserialisation, but split data is added to, and adding a duplicate projectile ID
			// throws ArgumentException, which the catch below does not handle.
			m_timeStampedProjectileStates.Clear();
			m_timeStampedPlanetStates.Clear();

			try
			{
				Dictionary<string, string> dic = 
					JsonSerializer.DeserializeFromString
						<Dictionary<string, string>>
						(serializedActionPhaseResults);

				DataTable dt = new DataTable(dic, "action_phase_results:action_phase_display.SetResultsToDisplay(...)");

				m_shots = JsonSerializer.DeserializeFromString<List<WeaponShotInfo>>(dt.GetStringValue("weapon_shot"));

				m_projectileDestructionData = JsonSerializer.DeserializeFromString<Dictionary<float, List<ProjectileDestructionData>>>(dt.GetStringValue("projectile_destruction"));

				// The split section is optional in the payload, whereas the other keys are read
				// unconditionally.
				if (dic.ContainsKey("subprojectile_split"))
				{
					Dictionary<string, string> intermediate =
						JsonSerializer.
							DeserializeFromString
								<Dictionary<string,
									string>>
								(dt.GetStringValue("subprojectile_split"));

					foreach (KeyValuePair<string, string> kvp in intermediate)
					{
						m_subprojectileData.Add(
							JsonSerializer.DeserializeFromString<Identifier>(kvp.Key),
							JsonSerializer.DeserializeFromString<SubprojectileSplit>(kvp.Value));
					}
				} else
				{
					//There were no subprojectile splits.
				}

				Dictionary<string, Dictionary<string, string>> buildingData =
					JsonSerializer.
						DeserializeFromString
					<Dictionary
						<string, Dictionary
						<string,
							string>>>
					(dt.GetStringValue("building_damage"));

				m_buildingDamage.Clear();
				foreach (KeyValuePair<string, Dictionary<string, string>> value in buildingData)
				{
					Identifier ownerID = JsonSerializer.DeserializeFromString<Identifier>(value.Key);

					if (!m_buildingDamage.ContainsKey(ownerID))
					{
						m_buildingDamage.Add(ownerID,
						                     new Dictionary<Identifier, int>());
					}

					Dictionary<string, string> generated_id_damage_pair =
						buildingData[value.Key];

					foreach (KeyValuePair<string, string> id_damage_pair in generated_id_damage_pair)
					{
						Identifier bId = JsonSerializer.DeserializeFromString<Identifier>(id_damage_pair.Key);
						int dmg = JsonSerializer.DeserializeFromString<int>(id_damage_pair.Value);
						// A building ID that appears twice for the same owner throws
						// ArgumentException, which is not a SerializationException and escapes the
						// catch.
						m_buildingDamage[ownerID].Add(bId, dmg);
					}
				}
				
				Dictionary<string, string> intermediateObjectStates = 
					JsonSerializer.DeserializeFromString
						<Dictionary
							<string,
								string>>
								(dt.GetStringValue("game_state"));
				
				foreach (KeyValuePair<string, string> kvp in intermediateObjectStates)
				{
					Dictionary<string, string> dic2 =
						JsonSerializer.DeserializeFromString
							<Dictionary
								<string, string>>(kvp.Value);
					
					DataTable dt2 = new DataTable(dic2, "object_states:action_phase_display.SetResultsToDisplay(...)");
					
					List<ObjectState> projectileStates =
						JsonSerializer.
							DeserializeFromString
								<List
									<ObjectState>>
									(dt2.GetStringValue("projectile_sync"));
					List<ObjectState> planetStates =
						JsonSerializer.
							DeserializeFromString
								<List
									<ObjectState>>
								(dt2.GetStringValue("planet_sync"));
					
					// The keys of game_state are serialised float times. Equal times would collide
					// on Add.
					float timeOfTimestampedEvent =
						JsonSerializer.
							DeserializeFromString
								<float>(kvp.Key);

					m_timeStampedProjectileStates.Add(timeOfTimestampedEvent, projectileStates);
					m_timeStampedPlanetStates.Add(timeOfTimestampedEvent,
					                              planetStates);
				}

				Dictionary<string, string> intermediateEndState =
					JsonSerializer.
						DeserializeFromString
							<Dictionary
								<string, string>>
								(dt.GetStringValue("action_phase_end_state"));

				DataTable dt3 = new DataTable(intermediateEndState, "object_states_at_end_of_action_phase:action_phase_display.SetResultsToDisplay(...)");
				
				m_projectileStatesAtEndOfActionPhase =
					JsonSerializer.
						DeserializeFromString
							<List<ObjectState>>(dt3.GetStringValue("projectile_sync"));
				
				m_planetStatesAtEndOfActionPhase =
					JsonSerializer.
						DeserializeFromString
							<List<ObjectState>>(dt3.GetStringValue("planet_sync"));
			} catch (SerializationException e)
			{
				m_logger.BufferWarning("Badly formatted action phase result data received.", e);
			}
		}
	}
}
