using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using ServiceStack.Text;
using UnityEngine;
using Interplanetary.Internal;

namespace Interplanetary {
	/// <summary>
	/// This class handles action phases by the server, which are then communicated to the clients.
	/// </summary>
	public class ActionPhaseServerHost {
		/*const float
		 * MINIMUM_ACTION_PHASE_DURATION (
		 * 	The action phase should last at least as much game time as seconds represented by this constant, even
		 * 	if the simulation finishes before.
		 * )
		 * Measured in game time.
		 */
		private const float MINIMUM_ACTION_PHASE_DURATION = 10.0f;
		
		private float m_actionPhaseAge;
		private bool m_actionPhaseRunning;
		
		/*float
		 * m_simulatedTime (
		 * 	How much has the simulation progressed.
		 * )
		 * Measured in game ticks (the game time in the sumulation which moves fixed steps onward).
		 */
		private float m_simulatedTime;
		private float m_actionPhaseOverflowedTime;
		private float m_actionPhaseEndingTime;

		private bool m_extraSimulationStepNeeded;

		private List<WeaponShotInfo> m_shots;

		private string m_serializedActionPhaseData;

		private ActionPhaseSimulation m_actionPhaseSimulator;
		private ActionPhaseDisplay m_actionPhaseDisplay;

		private bool m_simulationStarted;
		private bool m_simulating;
		private bool m_sendActionPhaseData;
		private bool m_startActionPhaseDisplay;
		private bool m_preparationRound;
		
		private Stopwatch m_actionPhaseLenghtWatch;
		private Stopwatch m_updateWatch;
		private Stopwatch m_darkTime;
		
		private int m_normalUpdates;
		private int m_extraUpdates;

		private GameplayConnection m_connection;

		private Log m_logger;

		public ActionPhaseServerHost(GameplayConnection connection, BuildingCollection buildings) {
			m_shots = new List<WeaponShotInfo>();
			m_actionPhaseSimulator = new ActionPhaseSimulation(buildings);
			m_actionPhaseDisplay = new ActionPhaseDisplay(buildings);

			m_connection = connection;

			m_logger = new Log("action_phase_server_host");
	
			#if UNITY_EDITOR
				m_actionPhaseLenghtWatch = new Stopwatch();
				m_updateWatch = new Stopwatch();
				m_darkTime = new Stopwatch();
			#endif

			resetActionPhaseData();
		}
		
		/// <summary>
		/// Resets the action phase data.
		/// </summary>
		public void resetActionPhaseData() {
			m_actionPhaseAge = 0.0f;
			m_simulatedTime = 0.0f;
			m_actionPhaseOverflowedTime = 0.0f;
			m_actionPhaseEndingTime = 0.0f;
			
			m_extraSimulationStepNeeded = false;
			
			m_actionPhaseRunning = false;
			m_simulationStarted = false;
			m_simulating = false;
			m_sendActionPhaseData = false;
			m_startActionPhaseDisplay = false;
			m_preparationRound = false;

			m_serializedActionPhaseData = string.Empty;
			m_normalUpdates = 0;
			m_extraUpdates = 0;
		}

		/// <summary>
		/// Starts the simulate action phase.
		/// </summary>
		/// <param name="preparationRound">If set to <c>true</c> preparation round.</param>
		public void StartSimulationActionPhase(bool preparationRound) {
			m_simulationStarted = true;
			m_preparationRound = preparationRound;
		}

		/// <summary>
		/// Returns the internal building collection.
		/// </summary>
		public BuildingCollection GetActionPhaseServerHostBuildingCollection () {
			return m_actionPhaseSimulator.GetBuildingCollection();
		}

		public void Update(float deltaTime) {
			// This is the simluation.
			if (m_simulationStarted) {
				GameManager.GetCurrentGameManager.WaitNotificationMessage("Simulating...");

				#if UNITY_EDITOR
					m_actionPhaseLenghtWatch.Start();
				#endif

				m_actionPhaseSimulator.StartSimulatingActionPhase(m_shots, m_actionPhaseDisplay.Projectiles);
				
				m_simulationStarted = false;
				
				m_simulating = true;
				
				m_actionPhaseOverflowedTime = -MINIMUM_ACTION_PHASE_DURATION;
				if (m_preparationRound) {
					m_simulatedTime = MINIMUM_ACTION_PHASE_DURATION;
				}
			}
			
			if (m_simulating) {
				#if UNITY_EDITOR
					m_updateWatch.Start();
					m_darkTime.Stop();
				#endif
				
				if (m_simulatedTime < MINIMUM_ACTION_PHASE_DURATION || m_actionPhaseSimulator.ProjectileCount > 0) {
					m_actionPhaseOverflowedTime = m_actionPhaseSimulator.Simulate(1.0f, 0.005f);
					m_simulatedTime += 1.0f + m_actionPhaseOverflowedTime;
					if (MINIMUM_ACTION_PHASE_DURATION <= m_simulatedTime && m_actionPhaseSimulator.ProjectileCount > 0) {
						m_extraSimulationStepNeeded = true;
					}

					#if UNITY_EDITOR
						m_updateWatch.Stop();
						m_darkTime.Start();
					#endif
					
					m_normalUpdates++;
				} else if (MINIMUM_ACTION_PHASE_DURATION <= m_simulatedTime && m_extraSimulationStepNeeded && m_actionPhaseSimulator.ProjectileCount <= 0) {
					m_actionPhaseOverflowedTime = m_actionPhaseSimulator.Simulate(1.0f, 0.005f);
					m_simulatedTime += 1.0f + m_actionPhaseOverflowedTime;
					
					m_extraSimulationStepNeeded = false;
					
					#if UNITY_EDITOR
						m_updateWatch.Stop();
						m_darkTime.Start();
					#endif
					
					m_extraUpdates++;
				} else if (MINIMUM_ACTION_PHASE_DURATION <= m_simulatedTime && m_actionPhaseSimulator.ProjectileCount <= 0) {
					#if UNITY_EDITOR
						m_darkTime.Stop();
					#endif
					
					m_actionPhaseSimulator.EndSimulation();

					string serializedBattleResult = m_actionPhaseSimulator.SerializeResults();
					m_actionPhaseSimulator.CleanUp();

					string serializedActionPhaseEndingTime = JsonSerializer.SerializeToString<float>(getActionPhaseEndingTime());
					m_actionPhaseEndingTime = getActionPhaseEndingTime();

					Dictionary<string, string> serializedObjects = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					serializedObjects.Add("action_phase_results", serializedBattleResult);
					serializedObjects.Add("action_phase_end_time", serializedActionPhaseEndingTime);

					m_serializedActionPhaseData = JsonSerializer.SerializeToString<Dictionary<string, string>>(serializedObjects);

					m_actionPhaseDisplay.SetResultToDisplay(serializedBattleResult);

					m_simulating = false;

					if (GameManager.GetCurrentGameManager.GetIsHotseatMode()) {
						startDisplayingActionPhase();
					}

					#if UNITY_EDITOR
						debugTimers();
					#endif
				}
			} else if (m_sendActionPhaseData) 	{
				GameManager.GetCurrentGameManager.WaitNotificationMessage("Sending Data...");

				List<string> serializedActionPhaseDataChunks = new List<string>();

				int serializedActionPhaseDataChunkLength = (int)PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.network_apsize.ToString());
				int MAXIMUM_AMOUNT_OF_ITERATIONS = 50000;
				if(PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.network_split.ToString()) > 0.0f) {
					while (!System.String.IsNullOrEmpty(m_serializedActionPhaseData) && MAXIMUM_AMOUNT_OF_ITERATIONS > 0) {
		              	MAXIMUM_AMOUNT_OF_ITERATIONS--;
						
						try {
			             	serializedActionPhaseDataChunks.Add(m_serializedActionPhaseData.Substring(0, serializedActionPhaseDataChunkLength));
			             	m_serializedActionPhaseData = m_serializedActionPhaseData.Remove(0, serializedActionPhaseDataChunkLength);
						} catch {
							serializedActionPhaseDataChunks.Add(m_serializedActionPhaseData);
							break;
						}
		            }
				} else {
					serializedActionPhaseDataChunks.Add(m_serializedActionPhaseData);
				}

				string serializedActionPhaseDataChunksCount = JsonSerializer.SerializeToString<int>(serializedActionPhaseDataChunks.Count);
				GameplayMessage actionPhaseDataChunksCountMessage = new GameplayMessage(MessageType.ACTION_PHASE_DATA, serializedActionPhaseDataChunksCount);
				m_connection.SendMessageToAll(actionPhaseDataChunksCountMessage);

				for (int i = 0; i < serializedActionPhaseDataChunks.Count; i++) {
					GameplayMessage actionPhaseDataMessage = new GameplayMessage(MessageType.ACTION_PHASE_DATA, serializedActionPhaseDataChunks[i]);
					m_connection.SendMessageToAll(actionPhaseDataMessage);
				}
				
				m_sendActionPhaseData = false;
			} else if (m_startActionPhaseDisplay) {
				m_actionPhaseDisplay.StartDisplayingActionPhase();
				GameManager.GetCurrentGameManager.StartActionMode();
				
				m_startActionPhaseDisplay = false;
				m_actionPhaseRunning = true;
			} else if (m_actionPhaseRunning) {
				m_actionPhaseAge += deltaTime;
				
				if (m_actionPhaseAge < m_actionPhaseEndingTime) {
					m_actionPhaseDisplay.UpdateDisplay(deltaTime);
				} else {
					endActionPhase();
				}
			}
		}
		
		/// <summary>
		/// Ends the action phase. Cleans up data and restores GUI.
		/// </summary>
		private void endActionPhase() {
			m_actionPhaseDisplay.EndActionPhase();

			GameManager gm = GameManager.GetCurrentGameManager;

			gm.CheckForEndCondition();
			gm.GameRoundStartInit();
			gm.SwitchPlayerTurn();
			
			resetActionPhaseData();
		}

		public void startDisplayingActionPhase() {
			m_startActionPhaseDisplay = true;
		}

		public void startSendingActionPhaseData() {
			m_sendActionPhaseData = true;
		}
		
		#if UNITY_EDITOR
			private void debugTimers() {
				m_darkTime.Reset();
				m_updateWatch.Reset();
				
				m_actionPhaseLenghtWatch.Stop();
				UnityEngine.Debug.Log("Actionphase simulation lenght: " + m_actionPhaseLenghtWatch.Elapsed);
				m_actionPhaseLenghtWatch.Reset();
			}
		#endif

		/// <summary>
		/// Computes the action phase ending time, i.e. how long will the action phase actually be played because of
		/// battle result and how long they last.
		/// </summary>
		private float getActionPhaseEndingTime () {
			float duration = 0.0f;

			if (m_preparationRound) {

				// Omit the last tick if its the preparation round, as modelation curretly shows order formation
				// and formation overall.
				duration = m_actionPhaseSimulator.ActionPhaseEndingTime - 1.0f; 
			} else {
				duration = m_actionPhaseSimulator.ActionPhaseEndingTime;
			}

			return duration;
		}

		public void RegisterShootingMessage (GameplayMessage shootingMessage) {
			try {
				Dictionary<string, string> serializedObjects = JsonSerializer.DeserializeFromString<Dictionary<string, string>>(shootingMessage.Contents);
				DataTable objectsToDeserialize = new DataTable(serializedObjects, "network:shooting_message:registering_weapon_shot");

				string serializedFiringBuildingOwnerId = objectsToDeserialize.GetStringValue("building_owner_id");
				string serializedFiringBuildingId = objectsToDeserialize.GetStringValue("building_id");
				string serializedTargetPlanetId = objectsToDeserialize.GetStringValue("planet_id");
				string serializedWeaponPower = objectsToDeserialize.GetStringValue("power");
				string serializedShootingDirection = objectsToDeserialize.GetStringValue("direction");
				string serializedShootingDelayInTicks = objectsToDeserialize.GetStringValue("delay");
				string serializedWeaponShootingAngle = objectsToDeserialize.GetStringValue("angle");
				string serializedShootingPosition = objectsToDeserialize.GetStringValue("position");

				Identifier firingBuildingOwnerId = JsonSerializer.DeserializeFromString<Identifier>(serializedFiringBuildingOwnerId);
				Identifier firingBuildingId = JsonSerializer.DeserializeFromString<Identifier>(serializedFiringBuildingId);
				Identifier targetPlanetId = JsonSerializer.DeserializeFromString<Identifier>(serializedTargetPlanetId);
				float weaponPower = JsonSerializer.DeserializeFromString<float>(serializedWeaponPower);
				Vector3 shootingDirection = JsonSerializer.DeserializeFromString<Vector3>(serializedShootingDirection);
				float shootingDelayInTicks = JsonSerializer.DeserializeFromString<float>(serializedShootingDelayInTicks);
				float weaponFiringInclination = JsonSerializer.DeserializeFromString<float>(serializedWeaponShootingAngle);
				Vector3 shootingPosittion = JsonSerializer.DeserializeFromString<Vector3>(serializedShootingPosition);

				SurfaceTargetingData surfaceTargetingData = null;
				if (serializedObjects.ContainsKey("surface_targeting_data")) {
					string serializedSurfaceTargetingData = objectsToDeserialize.GetStringValue("surface_targeting_data");
					surfaceTargetingData = JsonSerializer.DeserializeFromString<SurfaceTargetingData>(serializedSurfaceTargetingData);
				}

				WeaponShotInfo receivedShot = new WeaponShotInfo(firingBuildingOwnerId, firingBuildingId, targetPlanetId, weaponPower,
					shootingDirection, shootingDelayInTicks, shootingPosittion, surfaceTargetingData);
				m_shots.Add(receivedShot);

			} catch (SerializationException exc) {
				m_logger.BufferWarning("Badly formatted gameplay network message about " +
					"a weapon being shot with received.", exc);
			}
		}
	}
}
