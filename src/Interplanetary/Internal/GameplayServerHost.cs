using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack.Text;
using UnityEngine;

namespace Interplanetary.Internal
{
    /// <summary>
    /// The GameplayServerHost processes the messages received from the players during a turn, and forwards them.
    /// </summary>
    public class GameplayServerHost : GameplayServerNetworking
    {
        //List of all players besides the local player.
        private List<MultiplayerPlayer> m_guestPlayers;
        //number of players that are ready to end the turn
        private int m_numberOfReadyPlayers;
        //number of players that are ready to continue after sending all EOT data
        private int m_numberOfReadyEOTDataPlayers;
        /// <summary>
        /// Counts guests that sent PLAYER_READY; compared against guests only, since the host
        /// itself never sends that message.
        /// </summary>
        private int m_numberOfReadyAPSDataPlayers;

        //Server for the action phase
        private ActionPhaseServerHost m_actionPhaseServer;

        /// <summary>
        /// True until the first turn has been processed; the first StartSimulationActionPhase call
        /// passes true and later ones pass false.
        /// </summary>
        private bool preparationRound = true;

        //Dictionary containing messages to send to specific players during the next processing round
        private Dictionary<Identifier, List<GameplayMessage>> m_responses;

        //flags for the players end turn
        private bool m_processingTurn;
        /// <summary>
        /// The three phase flags are read in UpdateServer in this order: processing the turn, then
        /// sending action phase data, then starting the display. Only one step runs per update.
        /// </summary>
        private bool m_sendActionPhaseSimulationdata;
        private bool m_startActionPhase;
        /// <summary>
        /// Set from isStartingHost in the constructor. When false, no connection events are
        /// subscribed here; OpenEventListeners must be called to start receiving.
        /// </summary>
        public bool isHost = true; //is check so the host knowns what events to subscribe...if you are host from the start or become host later on!

        private Log m_logger;

        public GameplayServerHost(MultiplayerPlayer localPlayer, NetworkGameplayConnection connection, List<MultiplayerPlayer> guestPlayers,
                                  ActionPhaseServerHost actionPhaseServer, bool isStartingHost)
            : base(localPlayer, connection)
        {
            m_guestPlayers = guestPlayers;
            m_numberOfReadyPlayers = 0;
            m_numberOfReadyEOTDataPlayers = 0;
            m_numberOfReadyAPSDataPlayers = 0;

            m_actionPhaseServer = actionPhaseServer;

            m_responses = new Dictionary<Identifier, List<GameplayMessage>>();
            foreach(MultiplayerPlayer player in m_guestPlayers)
            {
                m_responses.Add(player.PlayerId, new List<GameplayMessage>());
            }

            // Guarded because the local player may already be in the guest list, for example on a
            // guest promoted to host before UpdateGameplayServerData removes it.
            if(!m_responses.ContainsKey(m_localPlayer.PlayerId))
                m_responses.Add(m_localPlayer.PlayerId, new List<GameplayMessage>());            

            m_processingTurn = false;
            m_startActionPhase = false;
            m_sendActionPhaseSimulationdata = false;
            isHost = isStartingHost;

            m_logger = new Log("gameplay_host");

            // Subscribing twice would run every handler twice and double-count ready players, so a
            // promoted host subscribes later through OpenEventListeners only.
            if(isHost) //if this is the server's copy of the host...
            {
                m_connection.MessageReceived += receiveRemoteMessage;
                m_connection.PlayerDisconnectDetected += handleDisconnectedPlayer;
                m_connection.ClientDefeatDetected += handleDefeatedPlayer;
                m_connection.ClientSurrenderDetected += handleSurrenderedPlayer;
            }
        }


        /*****************************
         * Public Methods
         * */

        public override void Shutdown(string disconnectMessage)
        {
            // Same unsubscriptions as CloseEventListeners. Removing a handler that was never added
            // is a no-op in C#, so this is harmless when isHost was false.
            m_connection.MessageReceived -= receiveRemoteMessage;
            m_connection.PlayerDisconnectDetected -= handleDisconnectedPlayer;
            m_connection.ClientDefeatDetected -= handleDefeatedPlayer;
            m_connection.ClientSurrenderDetected -= handleSurrenderedPlayer;
            base.Shutdown(disconnectMessage);
        }

        public override void ReceiveHostPromotion(Identifier hostID)
        {
            //nothing to do here
        }

        public override void RemoveHotseatPlayerFromList(Identifier playerID)
        {
            //nothing to do here
        }

        public override GameplayServer GetNewHostServer()
        {
            //The server host has no other to switch to.
            return null;
        }

        public override void SendChatMessage(GameplayMessage chatMessage)
        {
            sendChatMessageToPlayers(chatMessage);
        }

        public override void CloseEventListeners()
        {
            m_connection.MessageReceived -= receiveRemoteMessage;
            m_connection.PlayerDisconnectDetected -= handleDisconnectedPlayer;
            m_connection.ClientDefeatDetected -= handleDefeatedPlayer;
            m_connection.ClientSurrenderDetected -= handleSurrenderedPlayer;
        }

        public override void OpenEventListeners()
        {
            m_connection.MessageReceived += receiveRemoteMessage;
            m_connection.PlayerDisconnectDetected += handleDisconnectedPlayer;
            m_connection.ClientDefeatDetected += handleDefeatedPlayer;
            m_connection.ClientSurrenderDetected += handleSurrenderedPlayer;
        }

        public override void ResendEOTMessages()
        {
            //nothing to do here
        }

        public override void SetActionviewState(bool isActionview)
        {
            m_connection.SetActionviewState(isActionview);
        }

        public override void CheckIfPlayerHasEndedTurn()
        {
            checkIfAlreadyEndedTurn();
        }

        public override void PlayerStartingTurn()
        {
            // not needed: processTurn empties the queue, and what waits in it when a round starts
            // (the host's starting cities, a guest's early turn) must still reach the others
        }

        public override void ReportReadyToHost()
        {
            // not needed
        }

        public override void ReportEOTStatusToHost()
        {
            // not needed
        }

        /*****************************
          * Event Handlers
          * */

        private void handleDisconnectedPlayer(Identifier disconnectedPlayerId)
        {
            // If the id is not in the list, Find returns null and Remove(null) removes nothing, so
            // repeated or unknown ids are ignored.
            m_guestPlayers.Remove(m_guestPlayers.Find(                                                    
                                                    delegate(MultiplayerPlayer _player) {
                                                        return _player.PlayerId == disconnectedPlayerId;
                                                    }                                                    
                                                ));

            removeReadyPlayer(disconnectedPlayerId);
            //We need to remove all saved messages from this player as we are removing it from the server. If we don't do it here, the server will crash
            //when he invokes m_responses.add()
            removeGameplayMessagesFrom(disconnectedPlayerId);
            raiseDisconnectedPlayerEvent(disconnectedPlayerId);
        }

        private void handleDefeatedPlayer(Identifier defeatedPlayerId)
        {
            m_guestPlayers.Remove(m_guestPlayers.Find(
                                                    delegate(MultiplayerPlayer _player) {
                                                        return _player.PlayerId == defeatedPlayerId;
                                                    }
                                                ));

            removeReadyPlayer(defeatedPlayerId);
            //We need to remove all saved messages from this player as we are removing it from the server. If we don't do it here, the server will crash
            //when he invokes m_responses.add()
            removeGameplayMessagesFrom(defeatedPlayerId);
            raiseDefeatedPlayerEvent(defeatedPlayerId);
        }

        private void handleSurrenderedPlayer(Identifier surrenderedPlayerId)
        {
            m_guestPlayers.Remove(m_guestPlayers.Find(
                                                    delegate(MultiplayerPlayer _player) {
                                                        return _player.PlayerId == surrenderedPlayerId;
                                                    }
                                                ));

            removeReadyPlayer(surrenderedPlayerId);
            //We need to remove all saved messages from this player as we are removing it from the server. If we don't do it here, the server will crash
            //when he invokes m_responses.add()
            removeGameplayMessagesFrom(surrenderedPlayerId);
            raiseSurrenderedPlayerEvent(surrenderedPlayerId);
        }


        /// <summary>
        /// Called when this client is promoted to host. backuplist is the guest's copy of the EOT
        /// messages it sent to the old host, and it becomes the new pending message list.
        /// </summary>
        public void UpdateGameplayServerData(List<Interplanetary.Internal.GameplayMessage> backuplist)
        {
            UnityEngine.Debug.Log("updating my gameplayserver(host).");
            // The local player was listed as a guest of the old host. It must be removed, or every
            // "all guests ready" count would wait for one more player than exists.
            m_guestPlayers.Remove(m_guestPlayers.Find(
                                                    delegate(MultiplayerPlayer _player) {
                                                        return _player.PlayerId == m_localPlayer.PlayerId;
                                                    }
                                                ));
            //remove local host player from list...
            m_numberOfReadyPlayers = 0;
            m_numberOfReadyEOTDataPlayers = 0;
            m_numberOfReadyAPSDataPlayers = 0;
            // A promoted host is never in the first round, so the next simulation starts with
            // false.
            preparationRound = false;
            m_processingTurn = false;
            m_sendActionPhaseSimulationdata = false;
            m_messagesReceived.Clear();
            // The list is replaced by reference, so later changes to backuplist by the caller are
            // visible here.
            m_messagesReceived = backuplist;
        }


        /****************************************
      * Public methods
      * */

        /// <summary>
        /// Checks if the local player has ended its turn. It will be needed for client to reconnect.
        /// Then it informs all players, so they know when to force the turn.
        /// </summary>
        public void checkIfAlreadyEndedTurn()
        {
            // A player who already ended the turn is counted again here. The FORCE_TURN message is
            // sent even if they have not.
            if (GameManager.GetCurrentGameManager.GetCurrentTurnStatus() == GameManager.TurnStatus.WaitingRemotePlayers)
            {
                handlePlayerEndingTurn();
            }

            GameplayMessage message = new GameplayMessage(MessageType.FORCE_TURN, String.Empty);
            m_connection.SendMessageToAll(message);
        }

        /****************************************
         * Other Methods
         * */

        /// <summary>
        /// Removes a playerId from the backupmsg list of the messages that need to be resend to the 
        /// new host if it would disconnect during the gameplayprocessing.
        /// </summary>
        /// <param name="disconnectedHostId"></param>
        public void RemovePlayerFromHostBackUp(Identifier disconnectedHostId)
        {
            m_guestPlayers.Remove(m_guestPlayers.Find(
                                        delegate(MultiplayerPlayer _player) {
                                            return _player.PlayerId == disconnectedHostId;
                                        }
                                    ));

            m_responses.Remove(disconnectedHostId);
            removeGameplayMessagesFrom(disconnectedHostId);
        }

        /// <summary>
        /// All messages except CHAT_MESSAGE, PLAYER_READY and EOT_DATA_PROCESS are saved in a list; those three are processed right away.
        /// </summary>
        /// <param name="message">the received message</param>
        private void receiveRemoteMessage(GameplayMessage message, Identifier senderId)
        {
            // The sender id from the connection overrides whatever the message carried, so
            // forwarding and exclusion use the real sender.
            message.SendingPlayerId = senderId;
            
            // These three message types only signal a state or are relayed immediately, so they
            // are never queued for processTurn.
            if (message.Type != MessageType.CHAT_MESSAGE &&
                message.Type != MessageType.PLAYER_READY &&
                message.Type != MessageType.EOT_DATA_PROCESS)
            {
                m_messagesReceived.Add(message);
            }

            if (message.Type == MessageType.EOT_DATA_PROCESS)
            {
                handlePlayerReportingReadyForActionPhaseData();
            }
            if (message.Type == MessageType.PLAYER_READY)
            {
                handlePlayerReportingReadyForActionPhaseSimulation();
            }
            // END_OF_TURN is both queued, so it is forwarded to the others in processTurn, and
            // counted here. A duplicate END_OF_TURN from one player counts twice.
            if (message.Type == MessageType.END_OF_TURN)
            {
                handlePlayerEndingTurn();
            }
            if (message.Type == MessageType.CHAT_MESSAGE)
            {
                sendChatMessageToPlayers(message);
            }
        }

        /// <summary>
        /// Ends the turn for the local player and checks if the turn processing can start
        /// </summary>
        public override void EndLocalPlayersTurn()
        {
            // Queued like a remote END_OF_TURN so the guests get it forwarded during processing.
            GameplayMessage finalMessage = new GameplayMessage(MessageType.END_OF_TURN, String.Empty);
            finalMessage.SendingPlayerId = m_localPlayer.PlayerId;
            m_messagesReceived.Add(finalMessage);

            handlePlayerEndingTurn();

        }

        /// <summary>
        /// increments the number of players that are ready to end the turn and checks if all players are ready to start processing
        /// </summary>
        private void handlePlayerEndingTurn()
        {
            m_numberOfReadyPlayers++;
            checkAllPlayersEndedTurn();
        }

        /// <summary>
        /// A player who leaves after ending the turn is no longer counted as ready, and the ones
        /// left are checked again, so the turn does not wait for a player who is gone.
        /// </summary>
        private void removeReadyPlayer(Identifier playerId)
        {
            if (!m_processingTurn && m_messagesReceived.Exists(delegate(GameplayMessage _message) {
                    return _message.Type == MessageType.END_OF_TURN && _message.SendingPlayerId.Equals(playerId);
                }))
            {
                m_numberOfReadyPlayers--;
            }
            checkAllPlayersEndedTurn();
        }

        /// <summary>
        /// Starts processing when the players counted as ready cover the guests and the host.
        /// </summary>
        private void checkAllPlayersEndedTurn()
        {
            // The "+ 1" counts the host. Example: 3 guests need 4 END_OF_TURN counts. Using ">="
            // still triggers if a player left after the count went up.
            if (m_numberOfReadyPlayers >= m_guestPlayers.Count + 1)
            {
                m_processingTurn = true;
                m_numberOfReadyPlayers = 0;
                UnityEngine.Debug.Log("Start processing EOT data");
            }
        }

        /// <summary>
        /// starts sending action phase related data when all players have received all EOT sent data.
        /// </summary>
        private void handlePlayerReportingReadyForActionPhaseData()
        {
            m_numberOfReadyEOTDataPlayers++;
            // Guests only: the host processes its own EOT data locally and never reports
            // EOT_DATA_PROCESS.
            if (m_numberOfReadyEOTDataPlayers >= m_guestPlayers.Count)
            {
                m_sendActionPhaseSimulationdata = true;
                m_numberOfReadyEOTDataPlayers = 0;
            }
        }

        /// <summary>
        /// starts the ActionPhaseSimulation when all players reported that they are ready
        /// </summary>
        private void handlePlayerReportingReadyForActionPhaseSimulation()
        {
            m_numberOfReadyAPSDataPlayers++;
            if (m_numberOfReadyAPSDataPlayers >= m_guestPlayers.Count)
            {
                m_startActionPhase = true;
                m_numberOfReadyAPSDataPlayers = 0;
            }
        }

        /// <summary>
        /// Sends the chat message to all players and to the local player
        /// </summary>
        /// <param name="chatMessage">the chat message</param>
        private void sendChatMessageToPlayers(GameplayMessage chatMessage)
        {
            m_connection.SendMessageToAll(chatMessage); //Sends the message to all players
            notifyLocalPlayerOfGameplayEvent(chatMessage); //Calls the local player trigger on the client side
        }


        /// <summary>
        /// Checks which task needs to be done.
        /// </summary>
        /// <param name="deltaTime"></param>
        public override void UpdateServer(float deltaTime)
        {
            // The else-if chain runs at most one phase step per frame. The action phase server and
            // the base update run only when no step is pending.
            if (m_processingTurn) //Checks for processing of the turn.
            {
                processTurn();
            }
            else if (m_sendActionPhaseSimulationdata)
            {
                sendActionPhaseData();
            }
            else if (m_startActionPhase)
            {
                startActionPhase();
            }
            else
            {
                m_actionPhaseServer.Update(deltaTime);

                base.UpdateServer(deltaTime);
            }
        }

        /// <summary>
        /// sends the calculated data of the actionPhase to all players.
        /// </summary>
        private void sendActionPhaseData()
        {
            UnityEngine.Debug.Log("Send Actionphase Data");
            m_actionPhaseServer.startSendingActionPhaseData();
            m_sendActionPhaseSimulationdata = false;
        }

        /// <summary>
        /// starts displaying the APS on all clients
        /// </summary>
        private void startActionPhase()
        {
            UnityEngine.Debug.Log("Start Actionphase Display");

            GameplayMessage message = new GameplayMessage(MessageType.PERMISSION_TO_START, String.Empty);
            m_connection.SendMessageToAll(message);
            m_actionPhaseServer.startDisplayingActionPhase();
            m_startActionPhase = false;
        }

        /// <summary>
        /// Processes the messages received by all players, so that potential conflicts are taken care of.
        /// Replies if necessary.
        /// </summary>
        private void processTurn()
        {
            List<GameplayMessage> _processedMessages = new List<GameplayMessage>();

            //Check for Game RuleConflicts
            long elapsedTime = 0;
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Processing is split across frames: the loop stops after about 5 ms, and the rest of
            // the messages stay queued for the next UpdateServer call.
            foreach (GameplayMessage _message in m_messagesReceived)
            {
                switch (_message.Type)
                {
                    //COMMUNICATION MESSAGES: 
                    case MessageType.BUILDING_BUILT:
                        respondToAllExcept(_message.SendingPlayerId, _message);
                        break;
                    case MessageType.BUILDING_SOLD:
                        respondToAllExcept(_message.SendingPlayerId, _message);
                        break;
                    case MessageType.BUILDING_REPAIRED:
                        respondToAllExcept(_message.SendingPlayerId, _message);
                        break;
                    case MessageType.BUILDING_UPGRADE:
                        respondToAllExcept(_message.SendingPlayerId, _message);
                        break;
                    case MessageType.POWER_GRID_MODIFIED:
                        respondToAllExcept(_message.SendingPlayerId, _message);
                        break;
                    case MessageType.PLAYER_DATA:
                        respondToAllExcept(_message.SendingPlayerId, _message);
                        break;
                    // The contents are parsed and then serialized again, so only a string
                    // dictionary is passed on. Malformed JSON is logged and skipped rather than
                    // stopping the turn.
                    case MessageType.WEAPON_SHOT_WITH:
                        try
                        {
                            //DESERIALIZE THE MESSAGE: SOURCE, TARGET, TIME
                            Dictionary<string, string> parsedMessageContent = JsonSerializer
                            .DeserializeFromString<Dictionary<string, string>>
                            (_message.Contents);

                            string t = JsonSerializer.SerializeToString<Dictionary<string, string>>(parsedMessageContent);

                            GameplayMessage serializedGameplayMessage = new GameplayMessage(MessageType.WEAPON_SHOT_WITH, t);
                            serializedGameplayMessage.SendingPlayerId = _message.SendingPlayerId;
                            //SAVE THIS MESSAGE FOR ACTION PHASE
                            m_actionPhaseServer.RegisterShootingMessage(serializedGameplayMessage);
                        }
                        catch (SerializationException se)
                        {
                            m_logger.BufferWarning(
                                "Received a badly formatted gameplay message (weapon shot with) from player " + _message.SendingPlayerId.ToString() + ".", se);
                        }
                        break;

                    case MessageType.END_OF_TURN:
                        respondToAllExcept(_message.SendingPlayerId, _message);
                        break;
                    default:
                        break;
                }
                // Added even when a weapon shot fails to parse, so a bad message is dropped
                // instead of being retried every frame.
                _processedMessages.Add(_message);
                elapsedTime = stopWatch.ElapsedMilliseconds;
                // The check runs after each message, so at least one message is handled per frame
                // even if a single message takes longer than 5 ms.
                if (elapsedTime >= 5f)
                {
                    stopWatch.Stop();
                    break;
                }
            }
            // Contains compares by reference unless GameplayMessage overrides Equals. This is
            // O(n·m) over the processed batch.
            m_messagesReceived.RemoveAll(delegate(GameplayMessage _message)
            {
                return _processedMessages.Contains(_message);
            });

            // Responses go out only after the whole queue has been drained, so no guest receives a
            // partial turn before END_OF_PROCESSING.
            if (m_messagesReceived.Count == 0)
            {
                foreach (KeyValuePair<Identifier, List<GameplayMessage>> kvp in m_responses)
                {
                    Identifier _playerName = kvp.Key;
                    List<GameplayMessage> _responseList = kvp.Value;

                    foreach (GameplayMessage _msg in _responseList)
                    {
                        // The local player's entry is delivered in-process instead of over the
                        // network.
                        if (_playerName != m_localPlayer.PlayerId)
                        {
                            m_connection.SendMessage(_msg, _playerName);
                        }
                        else
                        {
                            notifyLocalPlayerOfGameplayEvent(_msg);
                        }
                    }

                    _responseList.Clear();
                }
                GameplayMessage _endOfProcessingMessage = new GameplayMessage(MessageType.END_OF_PROCESSING, String.Empty);
                m_connection.SendMessageToAll(_endOfProcessingMessage);
                // The sender id is set after SendMessageToAll, so the local notification carries
                // the host id.
                _endOfProcessingMessage.SendingPlayerId = m_localPlayer.PlayerId;
                notifyLocalPlayerOfGameplayEvent(_endOfProcessingMessage);

                if (preparationRound)
                {
                    m_actionPhaseServer.StartSimulationActionPhase(true);
                    preparationRound = false;
                }
                else
                {
                    m_actionPhaseServer.StartSimulationActionPhase(false);
                }
                m_processingTurn = false;
            }
        }

        /// <summary>
        /// When a client detaches this method removes all messages as well their message responses. 
        /// </summary>
        /// <param name="playerName">name of the player</param>
        private void removeGameplayMessagesFrom(Identifier playerName)
        {
            // The index is stepped back after each removal so the element that shifts into slot i
            // is checked too.
            for (int i = 0; i < m_messagesReceived.Count; i++)
            {
                if (m_messagesReceived[i].SendingPlayerId.Equals(playerName))
                {
                    m_messagesReceived.Remove(m_messagesReceived[i]);
                    i--;
                }
            }
        }

        /// <summary>
        /// Responds to all other players except for the message exception. This is used when a message doesnt need a response to the user
        /// that sended it.
        /// </summary>
        /// <param name="exception">message exception</param>
        /// <param name="response">message to be sent</param>
        private void respondToAllExcept(Identifier exception, GameplayMessage response)
        {
            // Queues the same message instance for each recipient; the queues are flushed and
            // cleared at the end of processTurn.
            foreach (KeyValuePair<Identifier, List<GameplayMessage>> kvp in m_responses)
            {
                var _playerName = kvp.Key;
                if (_playerName != exception) // exeption is not in respond list
                {
                    var _responseList = kvp.Value;
                    _responseList.Add(response); // add respond message to messagelist to be removed in next processLoop
                }
            }
        }
    }
}
