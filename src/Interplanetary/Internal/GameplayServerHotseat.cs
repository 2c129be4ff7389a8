using System;
using System.Collections.Generic;
using System.Linq;

namespace Interplanetary.Internal
{
    /// <summary>
    /// The GameplayServerHotseat processes messages that were created locally on the hotseat and forwards them.
    /// </summary>
    public class GameplayServerHotseat : GameplayServer
    {
        private ActionPhaseServerHost m_actionPhaseServer;

        private List<MultiplayerPlayer> m_players;
        private int m_numberOfReadyPlayers = 0;

        public GameplayServerHotseat(List<MultiplayerPlayer> players, ActionPhaseServerHost actionPhaseHostServer)
        {
            m_players = players;
            m_actionPhaseServer = actionPhaseHostServer;
            m_numberOfReadyPlayers = 0;
        }


        /*****************************
         * Public Methods
         * */

        public override void RemoveHotseatPlayerFromList(Identifier playerID)
        {
            // Removing at index i without stepping back skips the next element. The loop is fine
            // only while ids are unique.
            for (int i = 0; i < m_players.Count; i++)
            {
                if (m_players[i].PlayerId.Equals(playerID))
                {
                    m_players.Remove(m_players[i]);
                }
            }
        }

        public override void Shutdown(string disconnectMessage)
        {
            
        }

        public override void ReceiveHostPromotion(Identifier hostID)
        {
            // not needed here
        }

        public override GameplayServer GetNewHostServer()
        {
            return null;
        }

        public override void SendChatMessage(GameplayMessage chatMessage)
        {
            //not needed here
        }

        public override void CloseEventListeners()
        {
            //not needed here
        }

        public override void OpenEventListeners()
        {
            //not needed here
        }

        public override void ResendEOTMessages()
        {
            //not needed here
        }

        public override void SetActionviewState(bool isActionview)
        {
            //not needed here
        }

        public override void CheckIfPlayerHasEndedTurn()
        {
            //not needed here
        }

        public override void PlayerStartingTurn()
        {
            //not needed here
        }

        public override void ReportReadyToHost()
        {
            //not needed here
        }

        public override void ReportEOTStatusToHost()
        {
            //not needed here
        }

        /****************************************
          * Other Methods
          * */

        /// <summary>
        /// Ends the turn for the local player on a hotseat game. This involves checking if everyone ended their turn.
        /// </summary>
        public override void EndLocalPlayersTurn()
        {
            m_numberOfReadyPlayers++;
            // All hotseat players share one screen, so every END call is one player finishing. The
            // last player to finish starts the simulation with false, because there is no
            // preparation round.
            if (m_numberOfReadyPlayers >= m_players.Count)
            {
                m_actionPhaseServer.StartSimulationActionPhase(false);
                m_numberOfReadyPlayers = 0;
            }
        }

        /// <summary>
        /// Saves the weaponshot messages if the host is the local player
        /// </summary>
        /// <param name="message"></param>
        public override void ReceiveLocalMessage(GameplayMessage message)
        {
            // Other message types are ignored; with no remote peers, only weapon shots matter to
            // the action phase.
            if (message.Type == MessageType.WEAPON_SHOT_WITH)
            {
                m_actionPhaseServer.RegisterShootingMessage(message);
            }
        }

        public override void UpdateServer(float deltaTime)
        {
            m_actionPhaseServer.Update(deltaTime);
        }
    }
}
