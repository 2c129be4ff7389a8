/*
 * Connects the game and a GameplayServer in both directions. Going out, the static TellServer*
 * methods pack a building change, power links, player data or a shot into a dictionary of JSON
 * values. The dictionary is serialized again as JSON and handed to the current instance's server
 * through ReceiveLocalMessage. Coming in, the constructor subscribes to the server's events, and
 * handleGameplayAction dispatches by message type to receive* methods that read the same keys back
 * and change buildings, power grids, player data or chat through GameManager. Player and host
 * disconnects, defeats and surrenders are passed on as this class's own events. On a host change,
 * handleServerUpdate swaps in the stand-by server and moves every subscription to it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.Text;
using UnityEngine;
using Interplanetary.Internal;

namespace Interplanetary
{
    /// <summary>
    /// Glue between the GameManager and the gameplay server. Local actions are packed into gameplay
    /// messages and handed to the server; messages received from the server are applied to the game.
    /// The static TellServer* calls reach the instance made last.
    /// </summary>
    public class NetworkMultiplayer
    {
        /// <summary>
        /// Set by every constructor. Close clears it only if it still points at the instance being
        /// closed, so closing an older instance leaves a newer one reachable.
        /// </summary>
        private static NetworkMultiplayer m_currentInstance;

        /// <summary>
        /// Replaced in handleServerUpdate when this machine becomes host. Every later call and
        /// subscription uses whichever server is stored here.
        /// </summary>
        private GameplayServer m_server;
        private BuildingBuilder m_builder;
        private ServerBuildingCollection m_buildings;

        /// <summary>
        /// Sent to the other players as the disconnect reason when the server shuts down.
        /// </summary>
        private string m_closingMessage;

        /// <summary>
        /// The first ACTION_PHASE_DATA message of an action phase carries the chunk count, the later
        /// ones the chunks. When the last chunk is in, the host is told this player is ready.
        /// </summary>
        private bool m_waitingActionPhaseDataCount;
        /// <summary>
        /// Counts down once per chunk message after the count message has set it.
        /// </summary>
        private int m_actionPhaseDataChunksLeft;

        private Log m_logger;

        public event RemotePlayerEventHandler RemotePlayerEndedTurn;
        public event RemotePlayerEventHandler PlayerDisconnectDetected;
        public event RemotePlayerEventHandler HostDisconnectDetected;
        public event RemotePlayerEventHandler PlayerDefeatDetected;
        public event RemotePlayerEventHandler HostDefeatDetected;
        public event RemotePlayerEventHandler PlayerSurrenderDetected;
        public event RemotePlayerEventHandler HostSurrenderDetected;

        public NetworkMultiplayer(GameplayServer server, BuildingBuilder builder, ServerBuildingCollection buildings)
        {
            m_server = server;
            m_builder = builder;
            m_buildings = buildings;

            // Default disconnect reason, the enum member's name. ChangeServerClosingMessage can
            // replace it before Close.
            m_closingMessage = NetworkClosingMessages.reason.NetworkClosingDown.ToString();
            // No action phase data has arrived yet, so the first ACTION_PHASE_DATA message is read
            // as the count.
            m_waitingActionPhaseDataCount = true;
            m_actionPhaseDataChunksLeft = 0;

            m_logger = new Log("network_multiplayer");

            // Subscribes before registering as the current instance, so server events reach this
            // object's handlers from here on.
            openServerEventListeners();

            // From here on the static TellServer* calls go to this instance's server.
            m_currentInstance = this;
        }

        /*****************************
         * Public Methods
         * */

        /// <summary>
        /// Shuts the server down with the closing message set last.
        /// </summary>
        public void Close()
        {
            // Unsubscribes first, so nothing the server raises during or after its shutdown
            // reaches this object's handlers.
            closeServerEventListeners();
            m_server.Shutdown(m_closingMessage);

            if (m_currentInstance == this)
            {
                m_currentInstance = null;
            }
        }

        /// <summary>
        /// The local player has ended the turn.
        /// </summary>
        public void ProcessEndOfTurn()
        {
            m_server.EndLocalPlayersTurn();
        }

        public void UpdateNetwork(float deltaTime)
        {
            m_server.UpdateServer(deltaTime);
        }

        public void PlayerStartingTurn()
        {
            m_server.PlayerStartingTurn();
        }

        public void SetActionviewStateForNetwork(bool isActionview)
        {
            m_server.SetActionviewState(isActionview);
        }

        public void RemoveHotseatPlayerFromServerList(Identifier playerId)
        {
            m_server.RemoveHotseatPlayerFromList(playerId);
        }

        /// <summary>
        /// Only stored. It is sent when Close shuts the server down, not now.
        /// </summary>
        public void ChangeServerClosingMessage(string closingMessage)
        {
            m_closingMessage = closingMessage;
        }

        public void TellServerToPromoteGuestToHost(Identifier newHostId)
        {
            m_server.ReceiveHostPromotion(newHostId);
        }

        /// <summary>
        /// The sender id travels in the contents too, because a relaying host shows up as the sender.
        /// </summary>
        public void SendChatMessageToServer(Identifier senderId, string message, bool isSystemMessage)
        {
            // Each value is JSON on its own, and the whole dictionary is then serialized again.
            // The receiver therefore deserializes twice: once in readContents and once per key.
            Dictionary<string, string> contents = new Dictionary<string, string>();
            contents.Add("sender_id", JsonSerializer.SerializeToString<Identifier>(senderId));
            contents.Add("message", JsonSerializer.SerializeToString<string>(message));
            contents.Add("is_system_message", JsonSerializer.SerializeToString<bool>(isSystemMessage));

            GameplayMessage chatMessage = new GameplayMessage(MessageType.CHAT_MESSAGE,
                JsonSerializer.SerializeToString<Dictionary<string, string>>(contents));
            chatMessage.SendingPlayerId = senderId;

            // Chat goes through SendChatMessage, not the ReceiveLocalMessage path used by
            // tellServer.
            m_server.SendChatMessage(chatMessage);
        }

        /*****************************
         * Static messages to the server
         * */

        /// <summary>
        /// A building under construction is reported with the type it will become, so the other
        /// machines build the same wrapper. The pose is relative to the planet.
        /// </summary>
        public static void TellServerBuildingWasBuilt(GameObject building, Identifier planetId)
        {
            BaseBuilding buildingScript = building.GetComponent<BaseBuilding>();
            BuildingType buildingType = buildingScript.BuildingType;
            if (building.GetComponent<BuildingUnderConstScript>() != null)
            {
                buildingType = building.GetComponent<BuildingUnderConstScript>().GetActualBuildingType();
            }

            // Starts from the owner and building ids, the pair findBuilding needs to look the
            // building up on the other machines.
            Dictionary<string, string> contents = getBuildingIdentity(buildingScript);
            contents.Add("planet_id", JsonSerializer.SerializeToString<Identifier>(planetId));
            contents.Add("building_type", JsonSerializer.SerializeToString<BuildingType>(buildingType));
            // The name is sent for every building type, but receiveBuildingBuilt applies it only
            // to cities.
            contents.Add("building_name", JsonSerializer.SerializeToString<string>(buildingScript.name));
            // Local values. receiveBuildingBuilt assigns them as localPosition and localRotation
            // after BuildBuildingOnPlanet.
            contents.Add("position", JsonSerializer.SerializeToString<Vector3>(building.transform.localPosition));
            contents.Add("rotation", JsonSerializer.SerializeToString<Quaternion>(building.transform.localRotation));

            tellServer(MessageType.BUILDING_BUILT, contents);
        }

        /// <summary>
        /// Only the identity is sent. Receivers look the building up and do nothing if it is not
        /// found.
        /// </summary>
        public static void TellServerBuildingWasSold(GameObject building)
        {
            tellServer(MessageType.BUILDING_SOLD, getBuildingIdentity(building.GetComponent<BaseBuilding>()));
        }

        public static void TellServerBuildingWasRepaired(GameObject building)
        {
            tellServer(MessageType.BUILDING_REPAIRED, getBuildingIdentity(building.GetComponent<BaseBuilding>()));
        }

        /// <summary>
        /// Sends the ids of every building this one is linked to. Ruins keep no link list.
        /// </summary>
        public static void TellServerPowerLinksWereModified(GameObject building)
        {
            BaseBuilding buildingScript = building.GetComponent<BaseBuilding>();

            List<Identifier> linkedBuildingIds = new List<Identifier>();
            // When the list is null, the message still goes out with an empty id list.
            if (buildingScript.PowerGridBuildings != null)
            {
                foreach (GameObject linkedBuilding in buildingScript.PowerGridBuildings)
                {
                    // Skips null entries, which include destroyed objects because Unity compares
                    // those equal to null.
                    if (linkedBuilding != null)
                    {
                        linkedBuildingIds.Add(linkedBuilding.GetComponent<BaseBuilding>().BuildingNetworkId);
                    }
                }
            }

            Dictionary<string, string> contents = getBuildingIdentity(buildingScript);
            contents.Add("linked_building_ids", JsonSerializer.SerializeToString<List<Identifier>>(linkedBuildingIds));

            tellServer(MessageType.POWER_GRID_MODIFIED, contents);
        }

        public static void TellServerPlayerDataUpdates(PlayerData playerData)
        {
            string researchGoalId = string.Empty;
            if (playerData.GetPlayerResearchGoal() != null)
            {
                researchGoalId = playerData.GetPlayerResearchGoal().ID;
            }
            string currentResearchId = string.Empty;
            if (playerData.GetPlayerCurrentResearch() != null)
            {
                currentResearchId = playerData.GetPlayerCurrentResearch().ID;
            }

            Dictionary<string, string> contents = new Dictionary<string, string>();
            // Keys match receivePlayerData, which overwrites the receiver's energy, material and
            // research values with these.
            contents.Add("player_id", JsonSerializer.SerializeToString<Identifier>(playerData.PlayerNetworkID));
            contents.Add("energy", JsonSerializer.SerializeToString<int>(playerData.GetPlayerEnergy()));
            contents.Add("material", JsonSerializer.SerializeToString<int>(playerData.GetPlayerMaterial()));
            contents.Add("research_goal_id", JsonSerializer.SerializeToString<string>(researchGoalId));
            contents.Add("current_research_id", JsonSerializer.SerializeToString<string>(currentResearchId));

            tellServer(MessageType.PLAYER_DATA, contents);
        }

        /// <summary>
        /// One call per projectile. The keys are the ones the action phase host server reads; the
        /// surface target is left out when there is none.
        /// </summary>
        public static void TellServerWeaponWasShotWith(Identifier ownerId, Identifier buildingId, Identifier originPlanetId, float power,
                                                       Vector3 direction, float delay, float angle, Vector3 position,
                                                       SurfaceTargetingData surfaceTarget)
        {
            // handleGameplayAction has no WEAPON_SHOT_WITH case, so if this type comes back
            // through that handler, its default branch ignores it.
            Dictionary<string, string> contents = new Dictionary<string, string>();
            contents.Add("building_owner_id", JsonSerializer.SerializeToString<Identifier>(ownerId));
            contents.Add("building_id", JsonSerializer.SerializeToString<Identifier>(buildingId));
            contents.Add("planet_id", JsonSerializer.SerializeToString<Identifier>(originPlanetId));
            contents.Add("power", JsonSerializer.SerializeToString<float>(power));
            contents.Add("direction", JsonSerializer.SerializeToString<Vector3>(direction));
            contents.Add("delay", JsonSerializer.SerializeToString<float>(delay));
            contents.Add("angle", JsonSerializer.SerializeToString<float>(angle));
            contents.Add("position", JsonSerializer.SerializeToString<Vector3>(position));
            if (surfaceTarget != null)
            {
                contents.Add("surface_targeting_data", JsonSerializer.SerializeToString<SurfaceTargetingData>(surfaceTarget));
            }

            tellServer(MessageType.WEAPON_SHOT_WITH, contents);
        }

        /****************************************
         * Other Methods
         * */

        private static Dictionary<string, string> getBuildingIdentity(BaseBuilding building)
        {
            // Both ids are sent because GetBuilding looks a building up by its owner and its id
            // together.
            Dictionary<string, string> contents = new Dictionary<string, string>();
            contents.Add("building_owner_id", JsonSerializer.SerializeToString<Identifier>(building.OwnerNetworkId));
            contents.Add("building_id", JsonSerializer.SerializeToString<Identifier>(building.BuildingNetworkId));
            return contents;
        }

        private static void tellServer(MessageType type, Dictionary<string, string> contents)
        {
            // With no live instance, before the first constructor runs or after Close, the message
            // is dropped without any notice.
            if (m_currentInstance != null)
            {
                // Each value is already JSON, and the dictionary holding them is serialized once
                // more into the message contents.
                GameplayMessage message = new GameplayMessage(type, JsonSerializer.SerializeToString<Dictionary<string, string>>(contents));
                // Goes to the instance's current m_server, which changes after a promotion to
                // host.
                m_currentInstance.m_server.ReceiveLocalMessage(message);
            }
        }

        /// <summary>
        /// Must match closeServerEventListeners handler for handler. A handler added here but not
        /// removed there would let an old server keep calling this object.
        /// </summary>
        private void openServerEventListeners()
        {
            m_server.GameplayActionReceived += handleGameplayAction;
            m_server.PlayerDisconnectDetected += handleDisconnectedPlayer;
            m_server.HostDisconnected += handleDisconnectedHost;
            m_server.PlayerDefeated += handleDefeatedPlayer;
            m_server.HostDefeated += handleDefeatedHost;
            m_server.PlayerSurrender += handleSurrenderedPlayer;
            m_server.HostSurrender += handleSurrenderedHost;
            m_server.MultiplayerServerUpdate += handleServerUpdate;
        }

        private void closeServerEventListeners()
        {
            m_server.GameplayActionReceived -= handleGameplayAction;
            m_server.PlayerDisconnectDetected -= handleDisconnectedPlayer;
            m_server.HostDisconnected -= handleDisconnectedHost;
            m_server.PlayerDefeated -= handleDefeatedPlayer;
            m_server.HostDefeated -= handleDefeatedHost;
            m_server.PlayerSurrender -= handleSurrenderedPlayer;
            m_server.HostSurrender -= handleSurrenderedHost;
            m_server.MultiplayerServerUpdate -= handleServerUpdate;
        }

        /*******************************
         * Event Handlers
         * */

        private void handleDisconnectedPlayer(Identifier playerId)
        {
            // Each handler checks for subscribers, because raising an event that has none would
            // throw.
            if (PlayerDisconnectDetected != null)
                PlayerDisconnectDetected(playerId);
        }

        private void handleDisconnectedHost(Identifier hostId)
        {
            if (HostDisconnectDetected != null)
                HostDisconnectDetected(hostId);
        }

        private void handleDefeatedPlayer(Identifier playerId)
        {
            if (PlayerDefeatDetected != null)
                PlayerDefeatDetected(playerId);
        }

        private void handleDefeatedHost(Identifier hostId)
        {
            if (HostDefeatDetected != null)
                HostDefeatDetected(hostId);
        }

        private void handleSurrenderedPlayer(Identifier playerId)
        {
            if (PlayerSurrenderDetected != null)
                PlayerSurrenderDetected(playerId);
        }

        private void handleSurrenderedHost(Identifier hostId)
        {
            if (HostSurrenderDetected != null)
                HostSurrenderDetected(hostId);
        }

        /// <summary>
        /// This machine was promoted to host: switch to the stand-by host server, which then tells
        /// the guests to resend their turn if needed.
        /// </summary>
        private void handleServerUpdate(Identifier newHostId)
        {
            // A null result means there is no stand-by server, and the current server stays in
            // use.
            GameplayServer newServer = m_server.GetNewHostServer();
            if (newServer != null)
            {
                // Both the old server's own listeners and this object's subscriptions to it are
                // closed before the swap, so the old server can no longer deliver actions here.
                m_server.CloseEventListeners();
                closeServerEventListeners();

                m_server = newServer;

                // Subscribes to the new server before it opens its listeners and checks the turn,
                // so anything it raises at once reaches these handlers.
                openServerEventListeners();
                m_server.OpenEventListeners();
                m_server.CheckIfPlayerHasEndedTurn();
            }
            // Runs whether or not the server changed, so a partly counted action phase starts over
            // by expecting a count message.
            m_waitingActionPhaseDataCount = true;
        }

        private void handleGameplayAction(GameplayMessage message)
        {
            // Only SerializationException is caught. Any other exception from the receive methods
            // propagates out of this handler.
            try
            {
                switch (message.Type)
                {
                    case MessageType.BUILDING_BUILT:
                        receiveBuildingBuilt(message);
                        break;
                    case MessageType.BUILDING_SOLD:
                        receiveBuildingSold(message);
                        break;
                    case MessageType.BUILDING_REPAIRED:
                        receiveBuildingRepaired(message);
                        break;
                    case MessageType.POWER_GRID_MODIFIED:
                        receivePowerLinks(message);
                        break;
                    case MessageType.PLAYER_DATA:
                        receivePlayerData(message);
                        break;
                    case MessageType.CHAT_MESSAGE:
                        receiveChatMessage(message);
                        break;
                    case MessageType.END_OF_TURN:
                        if (RemotePlayerEndedTurn != null)
                            RemotePlayerEndedTurn(message.SendingPlayerId);
                        break;
                    case MessageType.END_OF_PROCESSING:
                        m_server.ReportEOTStatusToHost();
                        break;
                    case MessageType.FORCE_TURN:
                        // A new host asks again for the turn of a player who had already ended it.
                        if (GameManager.GetCurrentGameManager.GetCurrentTurnStatus() == GameManager.TurnStatus.WaitingRemotePlayers)
                        {
                            m_server.ResendEOTMessages();
                        }
                        break;
                    case MessageType.ACTION_PHASE_DATA:
                        countActionPhaseData(message);
                        break;
                    default:
                        break;
                }
            }
            catch (SerializationException exc)
            {
                m_logger.BufferWarning("Badly formatted gameplay message (" + message.Type + ") received from player " + message.SendingPlayerId + ".", exc);
            }
        }

        private void countActionPhaseData(GameplayMessage message)
        {
            // Worked example: the first message carries 3, so the counter is set to 3. The next
            // three chunks bring it to 2, 1 and then 0, and at 0 the host is told this player is
            // ready.
            if (m_waitingActionPhaseDataCount)
            {
                m_actionPhaseDataChunksLeft = JsonSerializer.DeserializeFromString<int>(message.Contents);
                m_waitingActionPhaseDataCount = false;
            }
            else
            {
                m_actionPhaseDataChunksLeft--;
            }

            // Also catches a first count of 0 or less, which reports ready at once.
            if (m_actionPhaseDataChunksLeft <= 0)
            {
                m_waitingActionPhaseDataCount = true;
                m_server.ReportReadyToHost();
            }
        }

        private DataTable readContents(GameplayMessage message)
        {
            Dictionary<string, string> contents = JsonSerializer.DeserializeFromString<Dictionary<string, string>>(message.Contents);
            // Wraps the dictionary so values are read by key with GetStringValue. Each value is
            // still JSON and needs its own deserialization.
            return new DataTable(contents, "network:gameplay_message:" + message.Type);
        }

        private GameObject findBuilding(DataTable contents)
        {
            // Returns whatever GetBuilding gives. Every caller treats null as a building this
            // machine does not have and skips it.
            Identifier ownerId = JsonSerializer.DeserializeFromString<Identifier>(contents.GetStringValue("building_owner_id"));
            Identifier buildingId = JsonSerializer.DeserializeFromString<Identifier>(contents.GetStringValue("building_id"));
            return m_buildings.GetBuilding(ownerId, buildingId);
        }

        /// <summary>
        /// Builds the same building on this machine without telling the server again.
        /// </summary>
        private void receiveBuildingBuilt(GameplayMessage message)
        {
            DataTable contents = readContents(message);
            Identifier ownerId = JsonSerializer.DeserializeFromString<Identifier>(contents.GetStringValue("building_owner_id"));
            Identifier buildingId = JsonSerializer.DeserializeFromString<Identifier>(contents.GetStringValue("building_id"));
            Identifier planetId = JsonSerializer.DeserializeFromString<Identifier>(contents.GetStringValue("planet_id"));
            BuildingType buildingType = JsonSerializer.DeserializeFromString<BuildingType>(contents.GetStringValue("building_type"));

            GameManager gameManager = GameManager.GetCurrentGameManager;
            PlayerData owner = gameManager.GetPlayerData(ownerId);
            // CreateBuilding makes the object for the owner. The id, planet and pose are applied
            // afterwards.
            GameObject building = gameManager.GetSolarSystem().GetComponent<SolarSystemScript>().CreateBuilding(buildingType, owner);
            if (buildingType == BuildingType.CITY)
            {
                building.GetComponent<BaseBuilding>().name = JsonSerializer.DeserializeFromString<string>(contents.GetStringValue("building_name"));
            }

            // The object returned by BuildBuildingOnPlanet replaces the local reference and is the
            // one that receives the pose.
            building = m_builder.BuildBuildingOnPlanet(building, buildingId, planetId);
            building.transform.localPosition = JsonSerializer.DeserializeFromString<Vector3>(contents.GetStringValue("position"));
            building.transform.localRotation = JsonSerializer.DeserializeFromString<Quaternion>(contents.GetStringValue("rotation"));
            building.GetComponent<BaseBuilding>().WasSentOverNetwork = true;
        }

        /// <summary>
        /// The owner got the refund on their own machine, so nothing is paid here.
        /// </summary>
        private void receiveBuildingSold(GameplayMessage message)
        {
            GameObject building = findBuilding(readContents(message));
            if (building != null)
            {
                building.GetComponent<BaseBuilding>().RemoveBuilding(false);
            }
        }

        private void receiveBuildingRepaired(GameplayMessage message)
        {
            GameObject building = findBuilding(readContents(message));
            if (building != null)
            {
                BaseBuilding buildingScript = building.GetComponent<BaseBuilding>();
                buildingScript.RepairBuilding();
                // The world icon's health display is refreshed with the hitpoints after the
                // repair.
                buildingScript.BuildingWorldIcon.GetComponent<BuildingIconScript>().UpdateBuildingHealth(buildingScript.Hitpoints);
            }
        }

        /// <summary>
        /// Makes the building's links match the sender's: links not listed are removed, listed ones
        /// are added. The other end of each link is owned by the same player.
        /// </summary>
        private void receivePowerLinks(GameplayMessage message)
        {
            DataTable contents = readContents(message);
            GameObject building = findBuilding(contents);
            // Nothing happens for an unknown building or one without a link list.
            if (building == null || building.GetComponent<BaseBuilding>().PowerGridBuildings == null)
            {
                return;
            }
            BaseBuilding buildingScript = building.GetComponent<BaseBuilding>();
            // Links are looked up under this building's owner, so an id that belongs to another
            // player's building resolves to null and is dropped.
            Identifier ownerId = buildingScript.OwnerNetworkId;

            // Worked example: old links {A, B} and sent {B, C}. A is unlinked at both ends, B
            // stays, and C is linked.
            List<GameObject> linkedBuildings = new List<GameObject>();
            foreach (Identifier linkedId in JsonSerializer.DeserializeFromString<List<Identifier>>(contents.GetStringValue("linked_building_ids")))
            {
                GameObject linkedBuilding = m_buildings.GetBuilding(ownerId, linkedId);
                if (linkedBuilding != null)
                {
                    linkedBuildings.Add(linkedBuilding);
                }
            }

            // Walked backwards, so that if RemovePowerGridLink takes the current entry out of this
            // list, the entries not yet visited do not shift.
            for (int i = buildingScript.PowerGridBuildings.Count - 1; i >= 0; i--)
            {
                GameObject oldLink = buildingScript.PowerGridBuildings[i];
                if (oldLink != null && !linkedBuildings.Contains(oldLink))
                {
                    oldLink.GetComponent<BaseBuilding>().RemovePowerGridLink(building);
                    buildingScript.RemovePowerGridLink(oldLink);
                }
            }

            foreach (GameObject linkedBuilding in linkedBuildings)
            {
                // Existing links are left alone. Targets without a link list of their own are not
                // linked.
                if (!buildingScript.PowerGridBuildings.Contains(linkedBuilding) && linkedBuilding.GetComponent<BaseBuilding>().PowerGridBuildings != null)
                {
                    buildingScript.LinkBuildingsWithPowergrid(building, linkedBuilding);
                }
            }

            // The grid is recomputed once, after all links are changed.
            buildingScript.UpdatePowerGrid();
        }

        private void receivePlayerData(GameplayMessage message)
        {
            DataTable contents = readContents(message);
            Identifier playerId = JsonSerializer.DeserializeFromString<Identifier>(contents.GetStringValue("player_id"));

            // Data for an unknown player id is ignored.
            PlayerData player = GameManager.GetCurrentGameManager.GetPlayerData(playerId);
            if (player != null)
            {
                // The received values replace the local ones and are not added to them.
                player.SetPlayerEnergy(JsonSerializer.DeserializeFromString<int>(contents.GetStringValue("energy")));
                player.SetPlayerMaterial(JsonSerializer.DeserializeFromString<int>(contents.GetStringValue("material")));
                player.SetPlayerResearchGoalID(JsonSerializer.DeserializeFromString<string>(contents.GetStringValue("research_goal_id")));
                player.SetPlayerCurrentTechResearchID(JsonSerializer.DeserializeFromString<string>(contents.GetStringValue("current_research_id")));
            }
        }

        private void receiveChatMessage(GameplayMessage message)
        {
            DataTable contents = readContents(message);
            Identifier senderId = JsonSerializer.DeserializeFromString<Identifier>(contents.GetStringValue("sender_id"));
            string text = JsonSerializer.DeserializeFromString<string>(contents.GetStringValue("message"));
            bool isSystemMessage = JsonSerializer.DeserializeFromString<bool>(contents.GetStringValue("is_system_message"));

            // The sender comes from the contents key, not from message.SendingPlayerId.
            GameManager.GetCurrentGameManager.receiveChatMessage(senderId, text, isSystemMessage, false);
        }
    }
}
