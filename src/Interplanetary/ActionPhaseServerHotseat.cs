/*
 * Runs a whole action phase on the local machine. Shots are added through RegisterShootingMessage,
 * and StartActionPhase only sets a flag; every later Update call then moves a small state machine
 * forward. The simulation advances one tick per call until the minimum duration has passed and no
 * projectiles remain, then hands the serialized result to the display. The next call starts the
 * display and action mode. Later calls play it until the ending time, and then endActionPhase
 * advances the game turn and resets the state, so Update has to be called every frame for anything
 * to happen.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using Interplanetary.Internal;
using ServiceStack.Text;

namespace Interplanetary {
	public class ActionPhaseServerHotseat {
		/// <summary>
		/// Minimum simulated length in ticks. Stepping continues until m_simulatedTime reaches it
		/// even with no projectiles, for example ten steps that each return zero overflow.
		/// </summary>
		private const float MINIMUM_ACTION_PHASE_DURATION = 10f;
		
		private float m_actionPhaseAge;
		private bool m_actionPhaseRunning;
		
		private float m_simulatedTime;
		private float m_actionPhaseOverflowedTime;
		private float m_actionPhaseEndingTime;
		
		/// <summary>
		/// Set when the minimum is reached while projectiles are still flying, so that one more
		/// tick runs after the last one is gone.
		/// </summary>
		private bool m_extraSimulationStepNeeded;

		private List<WeaponShotInfo> m_shots;
		private ActionPhaseSimulation m_actionPhaseSimulator;
		private ActionPhaseDisplay m_actionPhaseDisplay;

		private bool m_simulationStarted;
		private bool m_simulating;
		/// <summary>
		/// Set when the simulation finishes, so the display starts on the following Update call
		/// instead of the same one.
		/// </summary>
		private bool m_recoveryFrame;

		private Log m_logger;

		public ActionPhaseServerHotseat(BuildingCollection buildings) {
			m_shots = new List<WeaponShotInfo>();
			m_actionPhaseSimulator = new ActionPhaseSimulation(buildings);
			m_actionPhaseDisplay = new ActionPhaseDisplay(buildings);
			
			m_logger = new Log("action_phase_server_hotseat");

			resetActionPhaseData();
		}

		/// <summary>
		/// Resets private data.
		/// </summary>
		private void resetActionPhaseData() {
			m_actionPhaseAge = 0.0f;
			m_actionPhaseOverflowedTime = 0.0f;
			m_simulatedTime = 0.0f;
			m_actionPhaseEndingTime = 0.0f;
			
			m_extraSimulationStepNeeded = false;
			
			m_actionPhaseRunning = false;
			m_simulationStarted = false;
			m_simulating = false;
			m_recoveryFrame = false;
		}
		
		/// <summary>
		/// Starts the simualtion of the action phase.
		/// </summary>
		public void StartActionPhase() {
			m_simulationStarted = true;
		}

		/// <summary>
		/// The start block and the simulating block are separate ifs, so the first simulation tick
		/// runs in the same call that starts the simulation; the display stages only run once
		/// simulating is false.
		/// </summary>
		public void Update(float deltaTime) {
			// This is the simluation.
			if (m_simulationStarted) {
				m_actionPhaseSimulator.StartSimulatingActionPhase(m_shots, m_actionPhaseDisplay.Projectiles);
				
				m_simulationStarted = false;
				
				m_simulating = true;
			}
			
			if (m_simulating) {
				// Each step asks Simulate for 1.0 tick with 0.005 as its second argument, and the
				// returned overflow is added on top. A return of 0.2 advances m_simulatedTime by
				// 1.2.
				if (m_simulatedTime < MINIMUM_ACTION_PHASE_DURATION || m_actionPhaseSimulator.ProjectileCount > 0) {
					m_actionPhaseOverflowedTime = m_actionPhaseSimulator.Simulate(1.0f, 0.005f);
					m_simulatedTime += 1.0f + m_actionPhaseOverflowedTime;
					if (MINIMUM_ACTION_PHASE_DURATION <= m_simulatedTime && m_actionPhaseSimulator.ProjectileCount > 0) {
						m_extraSimulationStepNeeded = true;
					}				
				} else if (MINIMUM_ACTION_PHASE_DURATION <= m_simulatedTime && m_actionPhaseSimulator.ProjectileCount <= 0 && m_extraSimulationStepNeeded) {
					m_actionPhaseOverflowedTime = m_actionPhaseSimulator.Simulate(1.0f, 0.005f);
					m_simulatedTime += 1.0f + m_actionPhaseOverflowedTime;
					
					m_extraSimulationStepNeeded = false;
					
				} else if (MINIMUM_ACTION_PHASE_DURATION <= m_simulatedTime && m_actionPhaseSimulator.ProjectileCount <= 0) {
					m_actionPhaseSimulator.EndSimulation();

					string serializedBattleResult = m_actionPhaseSimulator.SerializeResults();
					m_actionPhaseSimulator.CleanUp();

					// The display plays until m_actionPhaseAge, summed from deltaTime, reaches
					// this value.
					m_actionPhaseEndingTime = m_actionPhaseSimulator.ActionPhaseEndingTime;

					Dictionary<string, string> serializedObjects = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
					serializedObjects.Add("action_phase_results", serializedBattleResult);

					m_actionPhaseDisplay.SetResultToDisplay(serializedBattleResult);

					m_simulating = false;

					m_recoveryFrame = true;
				}
			}
			else if (m_recoveryFrame) {
				m_actionPhaseDisplay.StartDisplayingActionPhase();
				GameManager.GetCurrentGameManager.StartActionMode();

				m_recoveryFrame = false;
				
				m_actionPhaseRunning = true;
			}
			else if (m_actionPhaseRunning) {
				m_actionPhaseAge += deltaTime;
				
				// The frame in which the age reaches the ending time does not get a normal display
				// update; it ends the phase instead.
				if (m_actionPhaseAge < m_actionPhaseEndingTime) {
					m_actionPhaseDisplay.UpdateDisplay(deltaTime);
				} else {
					// When the last simulation step overflowed, one final display update runs with
					// deltaTime reduced by that overflow before the phase ends.
					if (m_actionPhaseOverflowedTime > 0.0f) {
						m_actionPhaseDisplay.UpdateDisplay(deltaTime - m_actionPhaseOverflowedTime + float.Epsilon);
					}
					endActionPhase();
				}
			}
		}
		
		/// <summary>
		/// Ends the action phase, cleans up the data and restores GUI.
		/// </summary>
		private void endActionPhase() {
			// The order is: close the display, refresh the solar system, check for the end of the
			// game, start the next round and switch turns, then reset so the next StartActionPhase
			// begins from zero.
			m_actionPhaseDisplay.EndActionPhase();
			
			GameManager gm = GameManager.GetCurrentGameManager;
			GameObject solarSystem = gm.GetSolarSystem ();
			
			// The solar system refresh is skipped when the object or its script is missing.
			if (solarSystem != null) {
				SolarSystemScript solarSystemScript = solarSystem.GetComponent<SolarSystemScript>();
				if (solarSystemScript != null) {
					solarSystemScript.SolarsystemUpdate();
				}
			}
			
			gm.CheckForEndCondition();
			gm.GameRoundStartInit();
			gm.SwitchPlayerTurn();
			
			resetActionPhaseData();
		}

		public void RegisterShootingMessage (GameplayMessage shootingMessage) {
			// Messages of any other type are only logged, and no shot is added.
			if (shootingMessage.Type == MessageType.WEAPON_SHOT_WITH) {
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
					// Surface targeting is optional; without the key the shot carries null.
					if (serializedObjects.ContainsKey("surface_targeting_data")) {
						string serializedSurfaceTargetingData = objectsToDeserialize.GetStringValue("surface_targeting_data");
						surfaceTargetingData = JsonSerializer.DeserializeFromString<SurfaceTargetingData>(serializedSurfaceTargetingData);
					}

					WeaponShotInfo receivedShot = new WeaponShotInfo(firingBuildingOwnerId, firingBuildingId, targetPlanetId, weaponPower,
						shootingDirection, shootingDelayInTicks, shootingPosittion, surfaceTargetingData);
					m_shots.Add(receivedShot);

				} catch (SerializationException exc) {
					// Only a SerializationException is caught here; the shot is dropped and a
					// debug line is logged, while any other exception propagates to the caller.
					m_logger.LogDebug("Badly formatted gameplay network message about " +
						"a weapon being shot with received.", exc);
				}
			} else {
				m_logger.LogDebug("Tried to register as a shooting message a message with a different type than WEAPON_SHOT_WITH.");
			}
		}
	}
}
