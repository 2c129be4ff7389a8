using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;
using UnityEngine;

using Interplanetary.Internal;
using ServiceStack.Text;

namespace Interplanetary
{
	/// <summary>
	/// A server that displays a simulated action phase without performing the simulation calculations itself but instead relying on an action phase host server. This is so that all clients show the action phase looking equal while the gameplay simulation calculations being performed only in one particular place.
	/// </summary>
	public class ActionPhaseServerGuest
	{
		private float m_actionPhaseAge;

		/// <summary>
		/// Flag telling whether an action phase is currently being displayed.
		/// </summary>
		private bool m_actionPhaseRunning;

		/// <summary>
		/// Set when the host grants permission to start. The start then waits for
		/// m_secondsUntilActionPhase to run out.
		/// </summary>
		private bool m_countdownUntilActionPhaseRunning;
		private float m_secondsUntilActionPhase;

		/// <summary>
		/// How long since the start of the action phase does it last?
		/// </summary>
		private float m_actionPhaseEndingTime;

		/// <summary>
		/// Variables for receiving the action phase data in chunks.
		/// </summary>
		private int m_actionPhaseDataChunks;
		/// <summary>
		/// The first ACTION_PHASE_DATA message after a reset carries the chunk count, and every
		/// later one carries a data chunk.
		/// </summary>
		private bool m_waitingActionPhaseStartingMessage;
		private List<string> m_receivedActionPhaseDataChunks;
		private Stopwatch m_debugWatch;

		private ActionPhaseDisplay m_actionPhaseDisplay;

		private List<GameplayMessage> m_messagesFromServer;

		private NetworkGameplayConnection m_connection;

		private Log m_logger;

		private BuildingCollection m_buildings;



		/// <summary>
		/// Instantiates a new ActionPhaseServerGuest so that it listens to messages from the game session host server and displays the same gameplay as the host is simulating.
		/// </summary>
		/// <param name="connection">A NetworkGameplayConnection to use for communication.</param>
		public ActionPhaseServerGuest(NetworkGameplayConnection connection, BuildingCollection buildings)
		{
			m_debugWatch = new Stopwatch ();

			m_actionPhaseDisplay = new ActionPhaseDisplay(buildings);
			m_buildings = m_actionPhaseDisplay.GetBuildingColletion();
			m_messagesFromServer = new List<GameplayMessage>();
			m_receivedActionPhaseDataChunks = new List<string>();

			m_connection = connection;

			m_logger = new Log("action_phase_server_guest");

			m_connection.MessageReceived += receiveMessage;

			resetActionPhaseData();
		}



		/// <summary>
		/// If the host changes and associated action phase calculating server changes, reset the action phase data.
		/// </summary>
		public void ResetActionPhaseDataOnHostChange()
		{
			resetActionPhaseData ();
		}



		/// <summary>
		/// Resets action phase variables to their initial values.
		/// </summary>
		private void resetActionPhaseData()
		{
			m_actionPhaseAge = 0.0f;
			m_actionPhaseRunning = false;
			m_countdownUntilActionPhaseRunning = false;
			// MaxValue keeps the countdown check in Update from firing until the host grants
			// permission.
			m_secondsUntilActionPhase = float.MaxValue;
			
			m_actionPhaseEndingTime = float.MaxValue;

			m_actionPhaseDataChunks = 0;
			// The next data message will be read as the chunk count and not as a chunk.
			m_waitingActionPhaseStartingMessage = true;
			m_receivedActionPhaseDataChunks.Clear();
		}



		/// <summary>
		/// Listens to relevant messages sent by the authorized game session server.
		/// </summary>
		/// <param name="receivedMessage">Message received.</param>
		/// <param name="senderId">The peer that sent the message.</param>
		private void receiveMessage(GameplayMessage receivedMessage, Identifier senderId)
		{
			if (receivedMessage.Type == MessageType.ACTION_PHASE_DATA)
			{
				if (m_waitingActionPhaseStartingMessage)
				{
					readDataChunksCount(receivedMessage);
					m_waitingActionPhaseStartingMessage = false;
				} else
				{
					// Chunks are buffered and handled in Update, not in the network callback.
					receivedMessage.SendingPlayerId = senderId;
					m_messagesFromServer.Add(receivedMessage);
				}
			}

			if (receivedMessage.Type == MessageType.PERMISSION_TO_START)
			{
				m_messagesFromServer.Add(receivedMessage);
			}
		}



		/// <summary>
		/// Updates this script's state.
		/// </summary>
		/// <param name="deltaTime">The amount by which the internal age counters should be succesfully progressed.</param>
		public void Update(float deltaTime)
		{
			if (m_countdownUntilActionPhaseRunning)
			{
				m_secondsUntilActionPhase -= deltaTime;
			}

			// This check runs every frame but only passes after permission has started the
			// countdown. After the start, the value is set back to MaxValue so the check does not
			// pass again.
			if (m_secondsUntilActionPhase <= 0.0f)
			{
				m_countdownUntilActionPhaseRunning = false;

				//Subtract the negative overflow and modify with the deltaTime so we get the proper action phase age.
				m_actionPhaseAge = -1.0f * m_secondsUntilActionPhase;
				m_actionPhaseAge -= deltaTime;

				m_actionPhaseRunning = true;
				m_secondsUntilActionPhase = float.MaxValue;

				GameManager.GetCurrentGameManager.StartActionMode();
				m_actionPhaseDisplay.StartDisplayingActionPhase();
			}

			if (m_actionPhaseRunning)
			{
				m_actionPhaseAge += deltaTime;
				// The display keeps its own age, which starts at 0 and not at the overshoot. The
				// two ages can differ by that small amount.
				m_actionPhaseDisplay.UpdateDisplay(deltaTime);

				// m_actionPhaseEndingTime stays at MaxValue until all chunks are parsed, so the
				// phase cannot end before the data arrives.
				if (m_actionPhaseAge >= m_actionPhaseEndingTime)
				{
					endActionPhase();
				}
			}

			// Messages are handled after the phase update, so data or permission received this
			// frame takes effect from the next frame.
			handleReceivedMessages();
		}



		/// <summary>
		/// This is meant to be called by the Update() method inside this script when the virtual action phase being displayed is over. The NEXT method to be called by this one is one inside the Action_Phase_Display class.
		/// </summary>
		private void endActionPhase()
		{
			// The display finishes first, applying final states and damage, and only then is the
			// guest reset and the turn passed.
			m_actionPhaseDisplay.EndActionPhase();
			resetActionPhaseData();
			GameManager game_manager = GameManager.GetCurrentGameManager;
			game_manager.CheckForEndCondition();
			game_manager.GameRoundStartInit();

			game_manager.SwitchPlayerTurn();
		}

		
		
		/// <summary>
		/// Reads the first received action phase message from the server which must have the number of packet data chunks as its payload, and starts timing the reception of the data chunks.
		/// </summary>
		/// <param name="_first">A NetworkGameplayMessage received from the network, which should contain the count of packet chucks of action phase data.</param>
		private void readDataChunksCount(GameplayMessage _first)
		{
			// A count of zero makes the progress line below divide by zero, which gives NaN when
			// the float result is printed, and the "complete" check passes before any chunk
			// arrives.
			m_actionPhaseDataChunks = JsonSerializer.DeserializeFromString<int>(_first.Contents);
			m_debugWatch.Start();
		}



		/// <summary>
		/// Interprets received network messages.
		/// </summary>
		private void handleReceivedMessages()
		{
			foreach (GameplayMessage message in m_messagesFromServer)
			{
				switch (message.Type)
				{
				case MessageType.ACTION_PHASE_DATA:
					try
					{
						//If this message is one of the messages consisting of data from the action phase results. Pieces the packet chunks together into one piece of data that was sent over the network.
						if (m_receivedActionPhaseDataChunks.Count <= m_actionPhaseDataChunks)
						{
							// Progress is shown before the chunk is added. For example, the 3rd
							// chunk of 4 shows 2/4 = 50 %.
							float progress = (float)m_receivedActionPhaseDataChunks.Count / m_actionPhaseDataChunks;
							
							progress *= 100.0f;
							
							progress = UnityEngine.Mathf.Round(progress * 1f) / 1f;
							
							GameManager.GetCurrentGameManager.WaitNotificationMessage("Receiving Data: " + progress + " %");

							m_receivedActionPhaseDataChunks.Add(message.Contents);
						}

						//Parse message particles together and set the action phase to be displayed.
						if (m_receivedActionPhaseDataChunks.Count == m_actionPhaseDataChunks)
						{
							//Stop timing packet reception.
							m_debugWatch.Stop();
							
							GameManager.GetCurrentGameManager.WaitNotificationMessage("Received Data: 100 %");

							//Reset watch.
							m_debugWatch.Reset();

							StringBuilder bob = new StringBuilder();
							for (int i = 0; i < m_receivedActionPhaseDataChunks.Count; i++)
							{
								bob.Append(m_receivedActionPhaseDataChunks[i]);
							}
							
							string serializedData = bob.ToString();
							Dictionary<string, string> dic = JsonSerializer.DeserializeFromString<Dictionary<string, string> > (serializedData);
							DataTable dt = new DataTable(dic, "action_phase_data");

							//Read the duration of the action phase sent by the host.
							float duration = JsonSerializer.DeserializeFromString<float>(dt.GetStringValue("action_phase_end_time"));
							m_actionPhaseEndingTime = duration;
							
							m_actionPhaseDisplay.SetResultToDisplay(dt.GetStringValue("action_phase_results"));

							//Send a response meant for clearing off result cache + allowing reception of any queued game session requests.
							GameplayMessage resultResponse = new GameplayMessage(MessageType.RESULT_RECEPTION_CONFIRM, string.Empty);
							m_connection.SendMessageToHost (resultResponse);
						}
					} 
					catch (SerializationException e)
					{
							m_logger.BufferWarning("Badly formatted action phase data message received from over the network.", e);
					}
					break;
				case MessageType.PERMISSION_TO_START:
					UnityEngine.Debug.Log("Received permission to start displaying actionphase.");
					// The display starts one second after permission arrives, measured by the
					// countdown in Update.
					m_secondsUntilActionPhase = 1.0f;
					m_countdownUntilActionPhaseRunning = true;
					break;
				default:
					m_logger.BufferDebug("Trying to deal with a message with a type we aren't prepared for. Probably a new message type that wasn't remembered to be added to the switch case in ActionPhaseServerGuest.handleReceivedMessages().");
					break;
				}
			}
			// All buffered messages are discarded after handling, including any that failed to
			// parse.
			m_messagesFromServer.Clear();
		}
	}
}
