using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Interplanetary.Internal
{
    /// <summary>
    /// The GameplayServerGuest receives gameplay messages from the server-host and distributes them to appropriate logic classes.
    /// </summary>
    class GameplayServerGuest : GameplayServerNetworking
    {
        //The server object of the actionphase; responsible for all actionphase logic.
        private ActionPhaseServerGuest m_actionPhaseServer;
        //The GameplayServer object to which the server should switch the connection to (Host -> Guest)
        private GameplayServerHost m_backUpHost;


        public GameplayServerGuest(MultiplayerPlayer localPlayer, NetworkGameplayConnection connection, ActionPhaseServerGuest actionPhaseServer, GameplayServerHost hostServer)
            : base(localPlayer, connection)
        {
            m_actionPhaseServer = actionPhaseServer;
            m_backUpHost = hostServer;
            
            m_connection.MessageReceived += receiveRemoteMessage;
            m_connection.PlayerDisconnectDetected += handleDisconnectedPlayer;
            m_connection.HostDisconnectDetected += handleDisconnectedHost;
            m_connection.ClientDefeatDetected += handleDefeatedPlayer;
            m_connection.HostDefeatDetected += handleDefeatedHost;
            m_connection.ClientSurrenderDetected += handleSurrenderedClient;
            m_connection.HostSurrenderDetected += handleSurrenderedHost;
        }


        /*****************************
         * Public Methods
         * */

        public override void Shutdown(string disconnectMessage)
        {
            m_connection.MessageReceived -= receiveRemoteMessage;
            m_connection.PlayerDisconnectDetected -= handleDisconnectedPlayer;
            m_connection.HostDisconnectDetected -= handleDisconnectedHost;
            m_connection.ClientDefeatDetected -= handleDefeatedPlayer;
            m_connection.HostDefeatDetected -= handleDefeatedHost;
            m_connection.ClientSurrenderDetected -= handleSurrenderedClient;
            m_connection.HostSurrenderDetected -= handleSurrenderedHost;
            base.Shutdown(disconnectMessage);
        }

        public override GameplayServer GetNewHostServer()
        {
            // Returns the backup host as is, so the result is null when none was given.
            return m_backUpHost!=null?m_backUpHost:null;
        }


        public override void SendChatMessage(GameplayMessage chatMessage)
        {
            m_connection.SendMessageToHost(chatMessage);
            
        }

        public override void RemoveHotseatPlayerFromList(Identifier playerID)
        {
            //nothing to do here
        }

        public override void ReceiveHostPromotion(Identifier newhostID)
        {
            //client becomes server: update base classes
            if(m_localPlayer.PlayerId == newhostID)
            {
                // Hands over the messages this guest already sent to the old host so the new host
                // can process them again.
                m_backUpHost.UpdateGameplayServerData(m_EOTBackUpMsgList);
                raiseUpdateGameplayServerEvent(m_localPlayer.PlayerId);
            }
            else
            {
                // Other guests drop their action phase state and redirect their connection to the
                // new host.
                m_actionPhaseServer.ResetActionPhaseDataOnHostChange();
                m_connection.UpdateHostNetConnection(newhostID);
            }
        }


        public override void CloseEventListeners()
        {
            m_connection.MessageReceived -= receiveRemoteMessage;
            m_connection.PlayerDisconnectDetected -= handleDisconnectedPlayer;
            m_connection.HostDisconnectDetected -= handleDisconnectedHost;
            m_connection.ClientDefeatDetected -= handleDefeatedPlayer;
            m_connection.HostDefeatDetected -= handleDefeatedHost;
            m_connection.ClientSurrenderDetected -= handleSurrenderedClient;
            m_connection.HostSurrenderDetected -= handleSurrenderedHost;
        }

        public override void OpenEventListeners()
        {
            m_connection.MessageReceived += receiveRemoteMessage;
            m_connection.PlayerDisconnectDetected += handleDisconnectedPlayer;
            m_connection.HostDisconnectDetected += handleDisconnectedHost;
            m_connection.ClientDefeatDetected += handleDefeatedPlayer;
            m_connection.HostDefeatDetected += handleDefeatedHost;
            m_connection.ClientSurrenderDetected += handleSurrenderedClient;
            m_connection.HostSurrenderDetected += handleSurrenderedHost;
        }

        public override void ResendEOTMessages()
        {
            // Replays this turn's messages to a new host after a host change, followed by
            // END_OF_TURN so it counts this player.
            foreach (GameplayMessage msg in m_EOTBackUpMsgList)
            {
                m_connection.SendMessageToHost(msg);
            }
            //Ends the Turn for the Player after sending all Network messages.
            GameplayMessage endTurnMessage = new GameplayMessage(MessageType.END_OF_TURN, string.Empty);
            m_connection.SendMessageToHost(endTurnMessage);
        }

        /// <summary>
        /// Tells the connection, if the player is on the base- or actionview
        /// </summary>
        /// <param name="isActionview"></param>
        public override void SetActionviewState(bool isActionview)
        {
            m_connection.SetActionviewState(isActionview);
        }

        /// <summary>
        /// needed for host to know when players ended their turn. this way the m_revealTurnbuttonTimer can be forced
        /// </summary>
        public override void CheckIfPlayerHasEndedTurn()
        {
            //not needed here
        }

        public override void PlayerStartingTurn()
        {
            m_EOTBackUpMsgList.Clear();
        }

        public override void ReportReadyToHost()
        {
            GameplayMessage msg = new GameplayMessage(MessageType.PLAYER_READY, string.Empty);
            m_connection.SendMessageToHost(msg);
        }

        public override void ReportEOTStatusToHost()
        {
            GameplayMessage msg = new GameplayMessage(MessageType.EOT_DATA_PROCESS, string.Empty);
            m_connection.SendMessageToHost(msg);
        }

        /// <summary>
        /// Uodates the ActionPhase server.
        /// </summary>
        /// <param name="deltaTime"></param>
        public override void UpdateServer(float deltaTime)
        {
            m_actionPhaseServer.Update(deltaTime);

            base.UpdateServer(deltaTime);
        }

        /****************************************
         * Other Methods
         * */

        /// <summary>
        /// Sends all backup messages and EOT to the host in order to end the turn.
        /// </summary>
        public override void EndLocalPlayersTurn()
        {
            //Send all collected messages and remember them in case host changed.
            foreach (GameplayMessage msg in m_messagesReceived)
            {
                m_connection.SendMessageToHost(msg);
            }

            m_EOTBackUpMsgList.Clear();
            // A copy is taken because m_messagesReceived is cleared next, and the backup must
            // survive until the next turn starts.
            m_EOTBackUpMsgList = new List<GameplayMessage>(m_messagesReceived);
            m_messagesReceived.Clear();

            //Ends the Turn for the Player after sending all Network messages.
            GameplayMessage endTurnMessage = new GameplayMessage(MessageType.END_OF_TURN, string.Empty);
            m_connection.SendMessageToHost(endTurnMessage);
        }

        /*******************************
         * Event Handlers
         * */

        private void handleDisconnectedPlayer(Identifier disconnectedPlayerId)
        {
            removePlayerFromBackUpHostPlayerList(disconnectedPlayerId);
            raiseDisconnectedPlayerEvent(disconnectedPlayerId);
        }

        /// <summary>
        /// Changes the network connection if the host disconnected
        /// </summary>
        /// <param name="disconnectedHostID"></param>
        private void handleDisconnectedHost(Identifier disconnectedHostID)
        {
            removePlayerFromBackUpHostPlayerList(disconnectedHostID);
            raiseConnectionToHostLostEvent(disconnectedHostID);
        }

        private void handleDefeatedPlayer(Identifier defeatedPlayerId)
        {
            removePlayerFromBackUpHostPlayerList(defeatedPlayerId);
            raiseDefeatedPlayerEvent(defeatedPlayerId);
        }

        private void handleDefeatedHost(Identifier defeatedHostId)
        {
            removePlayerFromBackUpHostPlayerList(defeatedHostId);
            raiseDefeatedHostEvent(defeatedHostId);
        }

        private void handleSurrenderedClient(Identifier surrenderedPlayerId)
        {
            removePlayerFromBackUpHostPlayerList(surrenderedPlayerId);
            raiseSurrenderedPlayerEvent(surrenderedPlayerId);
        }

        private void handleSurrenderedHost(Identifier surrenderedHostId)
        {
            removePlayerFromBackUpHostPlayerList(surrenderedHostId);
            raiseSurrenderedHostEvent(surrenderedHostId);
        }

        /// <summary>
        /// removes a player from the Backuped hostserver playerlist (if all EOT services already come from the new host
        /// this method isnt needed because the new host does this himself).
        /// </summary>
        /// <param name="playerId">ID of the player</param>
        private void removePlayerFromBackUpHostPlayerList(Identifier playerId)
        {
            // Keeps the standby host's player list in step, so its ready counts are right if this
            // guest gets promoted.
            m_backUpHost.RemovePlayerFromHostBackUp(playerId);
        }


        /// <summary>
        /// Delegates the remote message to the client and notifies the area of the game responsible for the kind of message received.
        /// </summary>
        /// <param name="message">The mesage received.</param>
        private void receiveRemoteMessage(GameplayMessage message, Identifier senderId)
        {
            message.SendingPlayerId = senderId;
            notifyLocalPlayerOfGameplayEvent(message);
        }
    }
}
