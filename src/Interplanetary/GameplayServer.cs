/*
 * Defines the gameplay server that game code talks to, with one networked base for it.
 * GameplayServer keeps eight private events behind public add/remove accessors and fires each one
 * through a protected raise method only when it has subscribers. It also declares the abstract
 * operations for shutdown, turns, host promotion, chat and listeners. GameplayServerNetworking
 * holds the local player and a NetworkGameplayConnection. It stamps local messages with the local
 * player's id and keeps them in a list, and hands shutdown and per-frame upkeep to the connection.
 */
using System.Collections.Generic;
using UnityEngine;
using Interplanetary;
using Interplanetary.Internal;

namespace Interplanetary
{
    public abstract class GameplayServer
    {
        /// <summary>
        /// Private backing events: outside code reaches them only through the public wrappers
        /// below, so only this class can invoke them, via the raise methods.
        /// </summary>
        private event GameplayActionHandler OnGameplayAction;
        private event RemotePlayerEventHandler OnPlayerDisconnected;
        private event RemotePlayerEventHandler OnHostDisconnected;
        private event RemotePlayerEventHandler OnPlayerDefeated;
        private event RemotePlayerEventHandler OnHostDefeated;
        private event RemotePlayerEventHandler OnPlayerSurrender;
        private event RemotePlayerEventHandler OnHostSurrender;
        private event RemotePlayerEventHandler OnMultiplayerServerUpdate;

        /// <summary>
        /// Each accessor forwards to its private field, so subscribers can attach and detach but
        /// can never fire or clear the event themselves.
        /// </summary>
        public event GameplayActionHandler GameplayActionReceived
        {
            add { OnGameplayAction += value; }
            remove { OnGameplayAction -= value; }
        }

        public event RemotePlayerEventHandler PlayerDisconnectDetected
        {
            add { OnPlayerDisconnected += value; }
            remove { OnPlayerDisconnected -= value; }
        }

        public event RemotePlayerEventHandler HostDisconnected
        {
            add { OnHostDisconnected += value; }
            remove { OnHostDisconnected -= value; }
        }

        public event RemotePlayerEventHandler PlayerDefeated
        {
            add { OnPlayerDefeated += value; }
            remove { OnPlayerDefeated -= value; }
        }

        public event RemotePlayerEventHandler HostDefeated
        {
            add { OnHostDefeated += value; }
            remove { OnHostDefeated -= value; }
        }

        public event RemotePlayerEventHandler PlayerSurrender
        {
            add { OnPlayerSurrender += value; }
            remove { OnPlayerSurrender -= value; }
        }

        public event RemotePlayerEventHandler HostSurrender
        {
            add { OnHostSurrender += value; }
            remove { OnHostSurrender -= value; }
        }

        public event RemotePlayerEventHandler MultiplayerServerUpdate
        {
            add { OnMultiplayerServerUpdate += value; }
            remove { OnMultiplayerServerUpdate -= value; }
        }

        /// <summary>
        /// Raises GameplayActionReceived when anything is subscribed; with no subscribers the
        /// message is dropped without error. Unlike the raise methods below it is not virtual, so
        /// derived servers cannot change it.
        /// </summary>
        protected void notifyLocalPlayerOfGameplayEvent(GameplayMessage remoteGameplayEvent)
        {
            if (OnGameplayAction != null)
                OnGameplayAction(remoteGameplayEvent);
        }

        /// <summary>
        /// Virtual so a derived server can override it; an override that does not call the base
        /// version leaves PlayerDisconnectDetected subscribers unnotified.
        /// </summary>
        protected virtual void raiseDisconnectedPlayerEvent(Identifier disconnectedPlayerId)
        {
            if (OnPlayerDisconnected != null)
                OnPlayerDisconnected(disconnectedPlayerId);
        }
        protected virtual void raiseConnectionToHostLostEvent(Identifier disconnectedHostId)
        {
            if (OnHostDisconnected != null)
                OnHostDisconnected(disconnectedHostId);
        }

        protected virtual void raiseDefeatedPlayerEvent(Identifier defeatedPlayerId)
        {
            if (OnPlayerDefeated != null)
                OnPlayerDefeated(defeatedPlayerId);
        }

        protected virtual void raiseDefeatedHostEvent(Identifier defeatedHostId)
        {
            if (OnHostDefeated != null)
                OnHostDefeated(defeatedHostId);
        }

        protected virtual void raiseSurrenderedPlayerEvent(Identifier surrenderedPlayerId)
        {
            if (OnPlayerSurrender != null)
                OnPlayerSurrender(surrenderedPlayerId);
        }

        protected virtual void raiseSurrenderedHostEvent(Identifier surrenderedHostId)
        {
            if (OnHostSurrender != null)
                OnHostSurrender(surrenderedHostId);
        }

        /// <summary>
        /// Raises MultiplayerServerUpdate with the identifier of the new host; with no subscribers
        /// nothing happens.
        /// </summary>
        protected virtual void raiseUpdateGameplayServerEvent(Identifier newHostId)
        {
            if (OnMultiplayerServerUpdate != null)
                OnMultiplayerServerUpdate(newHostId);
        }

        /// <summary>
        /// close down game and network connections
        /// </summary>
        public abstract void Shutdown(string disconnectMessage);

        /// <summary>
        /// player pressed EOT button
        /// </summary>
        public abstract void EndLocalPlayersTurn();

        public abstract void ReceiveLocalMessage(GameplayMessage message);
        public abstract void UpdateServer(float deltaTime);
        public abstract void ReceiveHostPromotion(Identifier hostID);
        public abstract void RemoveHotseatPlayerFromList(Identifier playerID);
        public abstract GameplayServer GetNewHostServer();
        public abstract void SendChatMessage(GameplayMessage chatMessage);
        public abstract void OpenEventListeners();
        public abstract void CloseEventListeners();
        public abstract void ResendEOTMessages();
        public abstract void SetActionviewState(bool isActionview);
        public abstract void CheckIfPlayerHasEndedTurn();
        public abstract void PlayerStartingTurn();
        public abstract void ReportReadyToHost();
        public abstract void ReportEOTStatusToHost();
    }
}

namespace Interplanetary.Internal
{
    public abstract class GameplayServerNetworking : GameplayServer
    {
        /// <summary>
        /// Messages from the local player, each already stamped with the local player's id by
        /// ReceiveLocalMessage.
        /// </summary>
        protected List<GameplayMessage> m_messagesReceived;
        /// <summary>
        /// Created empty in the constructor; nothing in this class adds to it.
        /// </summary>
        protected List<GameplayMessage> m_EOTBackUpMsgList;

        protected MultiplayerPlayer m_localPlayer;
        protected NetworkGameplayConnection m_connection;

        /// <summary>
        /// Neither argument is checked for null: a null connection throws on the first Shutdown or
        /// UpdateServer call, and a null player throws on the first ReceiveLocalMessage.
        /// </summary>
        public GameplayServerNetworking(MultiplayerPlayer localPlayer, NetworkGameplayConnection connection)
        {
            m_messagesReceived = new List<GameplayMessage>();
            m_EOTBackUpMsgList = new List<GameplayMessage>();

            m_localPlayer = localPlayer;
            m_connection = connection;
        }

        /// <summary>
        /// closes communication with host of game or come kind of lan party/server list
        /// </summary>
        public override void Shutdown(string disconnectMessage)
        {
            // Passes the disconnect text straight to the connection, which shuts down its
            // underlying Lidgren peer with it.
            m_connection.Shutdown(disconnectMessage);
        }

        /// <summary>
        /// message being received on host/client from the local palyer, then sent to all remote players (without local player)
        /// </summary>
        /// <param name="message"></param>
        public override void ReceiveLocalMessage(GameplayMessage message)
        {
            // Overwrites any sender id already set on the message, so it is always attributed to
            // the local player.
            message.SendingPlayerId = m_localPlayer.PlayerId;
            m_messagesReceived.Add(message);
        }

        /// <summary>
        /// checks network events (listens, parses network messages to gameplay messages, and sends gameplay messages to remote players
        /// </summary>
        /// <param name="deltaTime"></param>
        public override void UpdateServer(float deltaTime)
        {
            // deltaTime is ignored. Each call drains every pending Lidgren message into the
            // connection's queues. Once the configured delays have elapsed, it sends at most one
            // queued outgoing message and delivers at most one queued incoming message. Messages
            // in a backlog therefore take one update each.
            m_connection.MaintainConnection();
        }
    }
}
