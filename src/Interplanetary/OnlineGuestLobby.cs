using System.Collections.Generic;
using System.Runtime.Serialization;
using Interplanetary.Internal;
using ServiceStack.Text;
using UnityEngine;

namespace Interplanetary
{
    /// <summary>
    /// Session lobby of a player who joined a game through the lobby server. Lobby state comes from
    /// the server; the connections to the host and the other guests are made by the connection
    /// when the host starts, and the game starts when the host sends the rules.
    /// </summary>
    public class OnlineGuestLobby : SessionLobby
    {
        private OnlineGuestConnection m_connection;
        private Log m_logger;

        public OnlineGuestLobby(GameSession session, OnlineGuestConnection connection, MultiplayerPlayer localPlayer) : base(session, localPlayer)
        {
            m_connection = connection;
            m_logger = new Log("online_guest_lobby");

            m_connection.PlayerJoined += new IncomingMessageHandler(handleJoiningPlayerNotification);
            m_connection.PlayerLeft += new IncomingMessageHandler(handlePlayerLeavingNotification);
            m_connection.ChatMessageReceived += new IncomingMessageHandler(handleChatMessageReceived);
            m_connection.SessionDataUpdateReceived += new IncomingMessageHandler(updateSessionData);
            m_connection.PromotedToHost += new IncomingMessageHandler(handlePromotionToHost);
            m_connection.SolarSystemSettingsReceived += new IncomingMessageHandler(handleSolarSystemSettings);
        }

        private event SolarSystemGenerationEventHandler OnSolarSystemSettingsReceived;

        /// <summary>
        /// The host sent the rules and start values; the game can start.
        /// </summary>
        public event SolarSystemGenerationEventHandler SolarSystemSettingsReceived
        {
            add { OnSolarSystemSettingsReceived += value; }
            remove { OnSolarSystemSettingsReceived -= value; }
        }

        /// <summary>
        /// Sets up the guest's gameplay server, with a stand-by host server for a host change.
        /// </summary>
        public GameplayServer StartGame(ServerBuildingCollection buildings)
        {
            List<MultiplayerPlayer> guestPlayers = Session.Players.FindAll(_player => _player.PlayerId != Session.SessionHost.PlayerId);
            NetworkGameplayConnection connectionForGameplay = m_connection.ConnectionForGameplay;

            ActionPhaseServerHost actionPhaseServer = new ActionPhaseServerHost(connectionForGameplay, buildings);
            GameplayServerHost host = new GameplayServerHost(LocalPlayer, connectionForGameplay, guestPlayers, actionPhaseServer, false);

            ActionPhaseServerGuest guestActionPhaseServer = new ActionPhaseServerGuest(connectionForGameplay, buildings);
            GameplayServerGuest server = new GameplayServerGuest(LocalPlayer, connectionForGameplay, guestActionPhaseServer, host);

            stopListeningToConnectionEvents();
            raiseSessionStartingEvent();

            return server;
        }

        public override void SendChatMessage(string message)
        {
            SessionChatMessage chatMessage = new SessionChatMessage(LocalPlayer.PlayerId, LocalPlayer.PlayerName, message);
            string chatMessageAsString = JsonSerializer.SerializeToString<SessionChatMessage>(chatMessage);
            SendMessageToLobbyServer(new OutgoingNetworkMessage(MessageType.CHAT_MESSAGE, chatMessageAsString));
        }

        public override void LeaveSession()
        {
            SessionLeaveNotification leaveNotification = new SessionLeaveNotification(LocalPlayer.PlayerId, Session.SessionId);
            string leaveNotificationAsString = JsonSerializer.SerializeToString<SessionLeaveNotification>(leaveNotification);
            SendMessageToLobbyServer(new OutgoingNetworkMessage(MessageType.LEAVE_SESSION, leaveNotificationAsString));

            Session.RemovePlayer(LocalPlayer.PlayerId);
            raiseSessionClosingEvent();
        }

        /// <summary>
        /// Stops listening; the peer belongs to the main lobby, which shuts it down.
        /// </summary>
        public override void CloseLobby()
        {
            stopListeningToConnectionEvents();
        }

        public override bool MaintainConnection(float deltaTime)
        {
            m_connection.MaintainConnection();
            return m_connection.Status == ConnectionStatus.CONNECTED;
        }

        protected override void SendMessageToLobbyServer(OutgoingNetworkMessage message)
        {
            m_connection.SendMessage(message);
        }

        /// <summary>
        /// The same key/value layout the LAN guests read.
        /// </summary>
        private void handleSolarSystemSettings(IncomingNetworkMessage settings)
        {
            try
            {
                LobbySceneTransition transition = LANGuestLobby.readGameStartValues(settings.Contents);

                if (OnSolarSystemSettingsReceived != null)
                {
                    OnSolarSystemSettingsReceived(transition);
                }
            }
            catch (SerializationException e)
            {
                m_logger.BufferWarning("Badly formatted solar system generation rules received over the network.", e);
            }
        }

        /// <summary>
        /// The server names the new host (JSON SessionHostChangeNotification). If it is this player,
        /// the same peer becomes the host's and the host lobby scene is loaded.
        /// </summary>
        private void handlePromotionToHost(IncomingNetworkMessage promotion)
        {
            try
            {
                SessionHostChangeNotification notification = JsonSerializer.DeserializeFromString<SessionHostChangeNotification>(promotion.Contents);
                Session.PromoteNewHost(notification.NewHostId);

                if (notification.NewHostId == LocalPlayer.PlayerId)
                {
                    stopListeningToConnectionEvents();
                    raiseSessionClosingEvent();

                    SceneTransitionStorage lobbyTransitionStorage = GameObject.FindWithTag("LobbyTransitionStorage").GetComponent<SceneTransitionStorage>();
                    lobbyTransitionStorage.SessionLobby = lobbyTransitionStorage.MainLobby.HostSession(Session, LocalPlayer, m_connection);

                    UnityEngine.Application.LoadLevel("OnlineHostLobby");
                }
            }
            catch (SerializationException e)
            {
                m_logger.BufferWarning("Received a badly formatted message about a new host being promoted over the network.", e);
            }
        }

        private void stopListeningToConnectionEvents()
        {
            m_connection.PlayerJoined -= new IncomingMessageHandler(handleJoiningPlayerNotification);
            m_connection.PlayerLeft -= new IncomingMessageHandler(handlePlayerLeavingNotification);
            m_connection.ChatMessageReceived -= new IncomingMessageHandler(handleChatMessageReceived);
            m_connection.SessionDataUpdateReceived -= new IncomingMessageHandler(updateSessionData);
            m_connection.PromotedToHost -= new IncomingMessageHandler(handlePromotionToHost);
            m_connection.SolarSystemSettingsReceived -= new IncomingMessageHandler(handleSolarSystemSettings);
        }
    }
}
