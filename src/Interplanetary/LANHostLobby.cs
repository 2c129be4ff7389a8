using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using ServiceStack.Text;
using Interplanetary.Internal;
using Lidgren.Network;
using Mono.Nat;

namespace Interplanetary
{
    /// <summary>
    /// Implementation of a session lobby for when hosting a game over a LAN.
    /// </summary>
    public class LANHostLobby : SessionLobby
    {
        private LANHostConnection m_connection;

        private Log m_logger;

        private int m_connectedGuestsCount;

        /// <summary>
        /// Counts ready reports, not distinct guests, and only ever grows.
        /// </summary>
        private int m_readyGuestCount;

        public LANHostLobby(GameSession session, LANHostConnection connection, MultiplayerPlayer localPlayer) : base (session, localPlayer)
        {
            m_connection = connection;

            // A fresh host takes the connection's ID. A player that already has an ID, for example
            // one set before construction or a promoted guest, keeps it.
            if (NetworkingConstants.UNINITIALIZED_PLAYER_ID == localPlayer.PlayerId)
            {
                localPlayer.PlayerId = new Identifier(m_connection.ID);
            }

            m_logger = new Log("LAN_host_lobby");


            // Register events
            m_connection.PlayerJoined += new IncomingMessageHandler(handleJoiningPlayerNotification);
            // CloseLobby removes these with new delegate instances. That works because delegates
            // compare equal by target and method.
            m_connection.PlayerLeft += new IncomingMessageHandler(handlePlayerLeavingNotification);
            m_connection.GuestDisconnected += new UnconnectedDataHandler(handleGuestDisconnecting);
            m_connection.InquiredServerStatus += new UnconnectedDataHandler(respondToSessionStatusRequest);
            m_connection.GuestReportedReady += new IncomingMessageHandler(registerGuestAsReady);
        }

        /// <summary>
        /// Private backing event. Outside code subscribes through AllPlayersReady.
        /// </summary>
        private event NetworkEventHandler OnAllPlayersReady;

        public event NetworkEventHandler AllPlayersReady
        {
            add
            {
                OnAllPlayersReady += value;
            }
            remove
            {
                OnAllPlayersReady -= value;
            }
        }


        // P2P ------------------------------------------------------------------
        protected override void handleJoiningPlayerNotification(IncomingNetworkMessage joiningNotification)
        {
            try
            {
                // Payload is a JSON string-to-string map. Both the "joined_player" and "joined_id"
                // values are JSON themselves.
                var entries = JsonSerializer.DeserializeFromString<Dictionary<string, string>>(joiningNotification.Contents);

                string serializedPlayer;
                string serializedPlayerId;
                if (entries.TryGetValue("joined_player", out serializedPlayer) && entries.TryGetValue("joined_id", out serializedPlayerId))
                {
                    var player = JsonSerializer.DeserializeFromString<MultiplayerPlayer>(serializedPlayer);
                    var playerId = JsonSerializer.DeserializeFromString<Identifier>(serializedPlayerId);
                    // The separate "joined_id" field overrides any ID carried inside the
                    // serialized player.
                    player.PlayerId = playerId;

                    // Added first, so the session data sent next already lists the joining player.
                    Session.AddPlayer(player);

                    // Send the session data to the joining guest. This is done first,
                    // because otherwise important values like actual session host tag are
                    // not in place when the guest lobby handles the big influx of player
                    // join notifications when the session lobby connections are fixed.
                    // Matchmaking service does not have this problem, because the session
                    // and player data in the match functions as a request to join.
                    var serializedSession = JsonSerializer.SerializeToString<SessionData>(Session.SessionData);
                    var sessionMessage = new OutgoingNetworkMessage(MessageType.SESSION_UPDATE, serializedSession);
                    m_connection.SendMessage(sessionMessage, playerId);

                    // Send a joining notification to all the other guests. Must be done
                    // BEFORE sending the guest joining notification, because the guests will otherwise
                    // connect to the new guest before having the guest in their collection of
                    // connected guests.
                    var serializedJoinedPlayer = JsonSerializer.SerializeToString(player);
                    var joiningResponse = new OutgoingNetworkMessage(MessageType.PLAYER_JOINED, serializedJoinedPlayer);
                    m_connection.SendMessageExcludingOneClient(joiningResponse, playerId);

                    // Send a helper message to the new guest so it will know it has
                    // been accepted to the session
                    var helperResponse = new OutgoingNetworkMessage(MessageType.PLAYER_ID, serializedPlayerId);
                    m_connection.SendMessage(helperResponse, playerId);

                    // The check runs after all messages have gone out and only logs. The player
                    // stays registered.
                    if (playerId == NetworkingConstants.UNINITIALIZED_PLAYER_ID)
                    {
                        m_logger.BufferError("Player with unintialized ID has been registered. This is an error situation. Do something!");
                    }
                }
                else
                {
                    m_logger.BufferWarning("Invalid player joining notification received over the network.");
                }

            }
            catch (SerializationException exception)
            {
                m_logger.BufferWarning("Badly formatted joining notification received over the network.", exception);
                return;
            }
        }

        protected override void handlePlayerLeavingNotification(IncomingNetworkMessage leaveNotification)
        {
            try
            {
                var playerId = JsonSerializer.DeserializeFromString<Identifier>(leaveNotification.Contents);

                // An uninitialized ID is treated as an invalid notification and nothing is
                // removed.
                if (playerId != NetworkingConstants.UNINITIALIZED_PLAYER_ID)
                {
                    // The received contents are forwarded unchanged as the serialized ID, so no
                    // reserialization is needed.
                    removePlayerFromLobby(playerId, leaveNotification.Contents);
                }
                else
                {
                    m_logger.BufferWarning("Invalid player leaving notification received over the network.");
                }
            }
            catch (SerializationException exception)
            {
                m_logger.BufferWarning("Badly formatted leaving notification received over the network.", exception);
            }
        }

        /// <summary>
        /// Raised when a guest drops without a leave message. An uninitialized ID is logged but
        /// still passed on for removal.
        /// </summary>
        private void handleGuestDisconnecting(Identifier guestId)
        {

            if (guestId == NetworkingConstants.UNINITIALIZED_PLAYER_ID)
            {
                m_logger.BufferWarning("Got a notification about a disconnected player with an uninitialized ID. This is weird, and shouldn't be happening.");
            }

            removePlayerFromLobby(guestId);
        }

        private void removePlayerFromLobby(Identifier playerId)
        {
            // This overload builds the serialized ID for guests that left without sending one.
            var serializedPlayerId = JsonSerializer.SerializeToString<Identifier>(playerId);
            removePlayerFromLobby(playerId, serializedPlayerId);
        }

        private void removePlayerFromLobby(Identifier playerId, string serializedPlayerId)
        {
            Session.RemovePlayer(playerId);
            LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.GetCurrentPlayerListUpdater().RemovePlayerFromList(playerId);

            // Send a leaving notification to all the other guests.
            var responseMessage = new OutgoingNetworkMessage(MessageType.LEAVE_SESSION, serializedPlayerId);
            // The departed player is excluded, since it is no longer in the session.
            m_connection.SendMessageExcludingOneClient(responseMessage, playerId);
        }

        /// <summary>
        /// Answers a guest's discovery request. The type must be AVAILABLE_LAN_HOST, because
        /// LANLobbyConnection ignores any other type. LANMainLobby also rejects a session whose
        /// SessionId is uninitialized.
        /// </summary>
        private void respondToSessionStatusRequest(Identifier requesterId)
        {
            var serializedSession = JsonSerializer.SerializeToString<GameSession>(Session);
            var response = new OutgoingNetworkMessage(MessageType.AVAILABLE_LAN_HOST, serializedSession);
            m_connection.RespondToDiscoveryRequest(response, requesterId, Session.SessionHost.PlayerId);
        }
    
        private void registerGuestAsReady(IncomingNetworkMessage registration)
        {
            try
            {
                // The host never reports ready. With 4 players the threshold is 3 reports; with
                // only the host, the first report passes.
                var playerCountExcludingHost = Session.Players.Count - 1;
                m_readyGuestCount++;

                // Because the check is >=, every report past the threshold sends the permission
                // and raises the event again.
                if (m_readyGuestCount >= playerCountExcludingHost)
                {
                    var response = new OutgoingNetworkMessage(MessageType.PERMISSION_TO_START, string.Empty);
                    // No recipient is given, so this goes to every guest.
                    m_connection.SendMessage(response);
                    
                    if (OnAllPlayersReady != null)
                    {
                        OnAllPlayersReady();
                    }
                }
            }
            catch (SerializationException exception)
            {
                m_logger.BufferWarning("Badly formatted guest ready registration message over the network.", exception);
                return;
            }
        }

        public GameplayServer StartGame(BuildingCollection buildings)
        {
            // Guests are told to start before the gameplay server is built.
            var startMessage = new OutgoingNetworkMessage(MessageType.START_GAME, string.Empty);
            m_connection.SendMessage(startMessage);
            /* The game session has been launched, as far as the host is concerned.
             * The client related gameplay logic will be disconnected from the main process, and the gameplay
             * connection will be passed onto an event arg so the sessionless realm can handle gameplay networking.
             * Because the server time hasn't necessarily started ticking, the correct synchronization won't be achieved
             * until the first server frame has played. That's not a problem, because the client time is started when the
             * player selects the target, and that will surely happen after the server frame that sends the
             * first gameplay datagram packet.
             */

            // Pick the guest connections out of the host connection
            var gameplayConnection = m_connection.ConnectionForGameplay;

            // Create a gameplay server and pass it on to session orchestration layer
            var hostPlayer = Session.SessionHost;
            var allPlayers = Session.Players;
            var guestPlayers = new List<MultiplayerPlayer>();
            // Guests are selected by comparing IDs with the host's.
            foreach (var player in allPlayers)
            {
                if (player.PlayerId != hostPlayer.PlayerId)
                {
                    guestPlayers.Add(player);
                }
            }

            var levelStrategy = new ActionPhaseServerHost(gameplayConnection, buildings);
            var gameplayServer = new GameplayServerHost(hostPlayer, gameplayConnection, guestPlayers, levelStrategy, true);

            // Raise the game session starting notification. This notification is listened to by the game session lobby manager,
            // which is responsible of ending the session lobby logic tied to this lobby.
            raiseSessionStartingEvent();

            return gameplayServer;
        }

        public void ConnectGuestsToEachOther()
        {
            // The host is excluded by ID, so only guests are listed and introduced.
            var allGuests = Session.Players.FindAll(_player => _player.PlayerId != Session.SessionHost.PlayerId);
            m_connection.SendGuestListToAllGuests(allGuests);

            // Hole punch the NAT of each guest with each other guest, so they can connect to each other
            // and handle the gameplay processing among themselves without the need for a relay server.
            for (int i = 0; i < allGuests.Count; ++i)
            {
                var guest_1 = allGuests[i];
                // Starting j at i + 1 introduces each pair once: n guests give n(n-1)/2
                // introductions, so 4 guests give 6.
                for (int j = i + 1; j < allGuests.Count; ++j)
                {
                    var guest_2 = allGuests[j];
                    m_connection.IntroduceGuests(guest_2.PlayerId, guest_1.PlayerId);
                }
            }
        }

        public void SendSolarSystemSettingsToGuests(SolarsystemGenerationRules settings)
        {
            var message = JsonSerializer.SerializeToString<SolarsystemGenerationRules>(settings);
            var outgoingSettingsMessage = new OutgoingNetworkMessage(MessageType.SOLAR_SYSTEM_SETTINGS, message);
            // No recipient is given, so every guest receives the settings.
            m_connection.SendMessage(outgoingSettingsMessage);
        }

        public void SendGameStartValuesToGuests(SceneTransitionStorage settings)
        {
            // This is a very inefficient way to transmit everything. I'm just going for working
            // method here.
            var allGameStartValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var serializedSolarSystemSettings = JsonSerializer.SerializeToString<SolarsystemGenerationRules>(settings.solarSystemSettings);
            var serializedPlayerStartValues = JsonSerializer.SerializeToString<PlayerStartValueNode>(settings.playerStartValues);
            var serializedBuildingsStartValues = JsonSerializer.SerializeToString<List<BuildingValueNode>>(settings.buildingValues);
            var serailizedTechTreeStartvalues = JsonSerializer.SerializeToString<List<TechNode>>(settings.techTreeNodes);
            var serializedCityStartValues = JsonSerializer.SerializeToString<List<CityValueNode>>(settings.cityValues);
            var serializedTownStartValues = JsonSerializer.SerializeToString<List<TownValueNode>>(settings.townValues);
            var serializedProjectileStartValues = JsonSerializer.SerializeToString<List<ProjectileValueNode>>(settings.projectileValues);
            var serializedProjectStartValues = JsonSerializer.SerializeToString<List<ProjectNode>>(settings.projectValues);
            var serializedBuildingUpgrades = JsonSerializer.SerializeToString<List<UpgradeNode>>(settings.upgradeNodes);
            // Dictionary.Add throws on a duplicate key, so each key may appear only once.
            allGameStartValues.Add("solarsystem_settings", serializedSolarSystemSettings);
            allGameStartValues.Add("player_start_values", serializedPlayerStartValues);
            allGameStartValues.Add("buildings_start_values", serializedBuildingsStartValues);
            allGameStartValues.Add("techtree_start_values", serailizedTechTreeStartvalues);
            allGameStartValues.Add("city_start_values", serializedCityStartValues);
            allGameStartValues.Add("town_start_values", serializedTownStartValues);
            allGameStartValues.Add("projectile_start_values", serializedProjectileStartValues);
            allGameStartValues.Add("project_start_values", serializedProjectStartValues);
            allGameStartValues.Add("building_upgrade_values", serializedBuildingUpgrades);
            var message = JsonSerializer.SerializeToString<Dictionary<string, string>>(allGameStartValues);
            var outgoingSettingsMessage = new OutgoingNetworkMessage(MessageType.SOLAR_SYSTEM_SETTINGS, message);
            m_connection.SendMessage(outgoingSettingsMessage);
        }

        protected override void SendMessageToLobbyServer(OutgoingNetworkMessage message)
        {
            m_connection.SendMessage(message);
        }

        public override void SendChatMessage(string message)
        {
        }

        public override void LeaveSession()
        {
            // If the lobby holds one or more players, make another player
            // the host of this lobby
            if (Session.Players.Count > 0)
            {
                // First notify the server that we're leaving.
                var serializedLocalId = JsonSerializer.SerializeToString<Identifier>(LocalPlayer.PlayerId);
                // The ID is serialized before removal, while LocalPlayer still holds it.
                var leaveMessage = new OutgoingNetworkMessage(MessageType.LEAVE_SESSION, serializedLocalId);

                // Then proceed to handle host change.
                Session.RemovePlayer(LocalPlayer.PlayerId);
                // Sent after local removal. The connection still reaches all guests at this point.
                m_connection.SendMessage(leaveMessage);

                // If any players remainded in the lobby, inform them of the host change.
                if (Session.Players.Count > 0)
                {
                    // The new host is whoever comes first in the player list after the old host is
                    // removed.
                    var newHostId = Session.Players[0].PlayerId;
                    Session.PromoteNewHost(newHostId);

                    // Send the new guy a message that it has been promoted as host
                    var currentHostIp = m_connection.GetEndPointForGuest(newHostId);
                    // The promotion is already applied locally. The notification is only sent when
                    // the guest's endpoint address is known.
                    if (IPAddress.None != currentHostIp.Address)
                    {
                        // GetAddressBytes yields 4 bytes for IPv4 or 16 bytes for IPv6.
                        var hostChangeData = new SessionHostChangeNotification(newHostId, currentHostIp.Address.GetAddressBytes());
                        var hostChangeMessage = JsonSerializer.SerializeToString<SessionHostChangeNotification>(hostChangeData);
                        var notificationForNewSessionHost = new OutgoingNetworkMessage(MessageType.PROMOTE_TO_HOST, hostChangeMessage);
                        // No recipient is given, so every guest learns of the new host, not only
                        // the promoted one.
                        m_connection.SendMessage(notificationForNewSessionHost);
                    }
                }
            }


            // Runs whether or not anyone remained. Subscribers such as
            // LANMainLobby.handleSessionClosing call CloseLobby, which shuts the connection down,
            // so this must stay last.
            raiseSessionClosingEvent();
        }

        public override void CloseLobby()
        {
            // Removal works with new delegate instances, because delegates compare equal by target
            // and method.
            m_connection.PlayerJoined -= new IncomingMessageHandler(handleJoiningPlayerNotification);
            m_connection.PlayerLeft -= new IncomingMessageHandler(handlePlayerLeavingNotification);
            m_connection.GuestDisconnected -= new UnconnectedDataHandler(handleGuestDisconnecting);
            m_connection.InquiredServerStatus -= new UnconnectedDataHandler(respondToSessionStatusRequest);
            m_connection.GuestReportedReady -= new IncomingMessageHandler(registerGuestAsReady);
            // Handlers are detached first, so no lobby callback runs while the connection shuts
            // down.
            m_connection.Shutdown("Host session lobby closing up.");
        }

        public override bool MaintainConnection(float deltaTime)
        {
            m_connection.MaintainConnection();
            // Always returns true.
            return true;
        }
    }
}
