/*
 * Tracks placed building GameObjects together with an IDStore of the building ids in use.
 * Registration accepts only objects that carry a BaseBuilding component, and it stamps the id onto
 * that component. The id is marked used only when the building's owner is the active player, and
 * RemoveBuilding releases ids under the same ownership test. Entries become null once Unity
 * destroys their objects, so ClearNullBuildings and GetBuilding prune them. GetBuilding finds a
 * building by its owner id plus its building id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Interplanetary
{
    public class BuildingCollection
    {
        protected List<GameObject> m_allBuildings;
        /// <summary>
        /// Protected so a subclass can swap in its own store, as ServerBuildingCollection does with
        /// the one passed to its constructor.
        /// </summary>
        protected IDStore m_idGenerator;
        private Log m_logger;

        #region cosntructors
        public BuildingCollection()
        {
            m_allBuildings = new List<GameObject>();
            m_idGenerator = new IDStore();
            m_logger = new Log("building_collection");
        }
        #endregion

        public void CleanBuildingFromList(GameObject _removedBuilding)
        {
            m_allBuildings.Remove(_removedBuilding);
        }

        /// <summary>
        /// Objects without a BaseBuilding are neither added nor given the id; only a debug message
        /// is buffered.
        /// </summary>
        public void RegisterNewBuilding(GameObject building, Identifier buildingId)
        {
            BaseBuilding buildingScript = building.GetComponent<BaseBuilding>();

            if (buildingScript != null)
            {
                m_allBuildings.Add(building);

                buildingScript.BuildingNetworkId = buildingId;

                // Only the active player's buildings reserve their id in the store; other players'
                // buildings get the id stamped but leave the store unchanged.
                if (building.GetComponent<BaseBuilding>().OwnerNetworkId == GameManager.GetCurrentGameManager.GetActivePlayer().PlayerNetworkID)
                {
                    m_idGenerator.RegisterIDAsUsed(buildingId);
                }
            }
            else
            {
                m_logger.BufferDebug("Object given to store as a building is not a building at all! There is a bug loose! Somebody call for an exterminator!");
            }
            
        }

        public IDStore getIDStorage()
        {
            return m_idGenerator;
        }

        public int GetBuildingCollectionSize()
        {
            return m_allBuildings.Count;
        }

        public void DebugAllBuildingsList()
        {
            List<GameObject> allBuildings = m_allBuildings;

            for (int i = 0; i < allBuildings.Count; i++)
            {
                if(allBuildings[i] != null)
                {
                    string name = checkPlayerName(allBuildings[i].GetComponent<BaseBuilding>().OwnerNetworkId);

                    Debug.Log("Player [ " + name + " ], building Id: [ "
                        + allBuildings[i].GetComponent<BaseBuilding>().BuildingNetworkId + " ], buildingType: [ "
                        + allBuildings[i].GetComponent<BaseBuilding>().BuildingType + " ].");
                }
                else
                {
                    Debug.Log("there was a NULL!");
                }
                
            }
        }

        /// <summary>
        /// Scans every player, so with duplicate ids the last match wins, and it returns "not
        /// found" when nothing matches.
        /// </summary>
        private string checkPlayerName(Identifier playernetWorkId)
        {
            List<PlayerData> players = GameManager.GetCurrentGameManager.GetAllPlayers();
            string playerName = "not found";

            for (int i = 0; i < players.Count; i++)
            {
                if(players[i].PlayerNetworkID.Equals(playernetWorkId))
                {
                    playerName = players[i].GetPlayerListName();
                }
            }
            return playerName;
        }

        /// <summary>
        /// Draws the next free id before delegating, and the id is returned even if the object was
        /// rejected for lacking a BaseBuilding.
        /// </summary>
        public Identifier RegisterNewBuilding(GameObject building)
        {
            Identifier newId = m_idGenerator.GetNextAvailableID();

            RegisterNewBuilding(building, newId);

            return newId;
        }

        public void RemoveBuilding(GameObject building)
        {
            if (building != null)
            {
                BaseBuilding buildingScript = building.GetComponent<BaseBuilding>();

                if (buildingScript != null)
                {
                    // Releases the id only under the same ownership test used when registering,
                    // which keeps the store in step with what was reserved.
                    if (buildingScript.OwnerNetworkId == GameManager.GetCurrentGameManager.GetActivePlayer().PlayerNetworkID)
                    {
                        m_idGenerator.StopUsingID(buildingScript.BuildingNetworkId);
                    }

                    m_allBuildings.Remove(building);
                }
                else
                {
                    m_logger.BufferDebug("Tried to remove a building that doesn't have a BaseBuilding or derived component attached.");
                }
            }
            else
            {
                m_allBuildings.Remove(building);
            }
        }

        public void ClearNullBuildings()
        {
            // Walks backwards so that RemoveAt only shifts entries already visited.
            for (int i = m_allBuildings.Count - 1; i >= 0; i--)
            {
                if(m_allBuildings[i] == null)
                {
                    Debug.Log("found dead building reference, removing");
                    m_allBuildings.RemoveAt(i);
                }
            }
        }

        public void RemoveBuilding(Identifier buildingId)
        {

        }

        /// <summary>
        /// The first pass keeps the player's buildings and prunes null entries, and the second pass
        /// picks the one with the matching id. Returns null and buffers a warning when nothing
        /// matches.
        /// </summary>
        public GameObject GetBuilding(Identifier playerId, Identifier buildingId)
        {
            List<GameObject> playerBuildings = new List<GameObject>();

            for (int i = 0; i < m_allBuildings.Count; i++)
            {
                if(m_allBuildings[i] != null)
                {
                    // Non-null entries are assumed to carry a BaseBuilding, which
                    // RegisterNewBuilding enforces before adding.
                    if (m_allBuildings[i].GetComponent<BaseBuilding>().OwnerNetworkId == playerId)
                    {
                        playerBuildings.Add(m_allBuildings[i]);
                    }
                }
                else
                {
                    Debug.Log("there was still a null building reference, removing it from the list.");
                    m_allBuildings.RemoveAt(i);
                    // Steps back so that the entry which slid into the removed slot still gets
                    // checked: with [A, null, B], removing at 1 gives [A, B], i returns to 0, and
                    // the loop next reads B at index 1.
                    i--;
                }
            }

            GameObject building = null;

            for (int i = 0; i < playerBuildings.Count; i++)
            {
                if(playerBuildings[i] != null)
                {
                    // There is no early exit, so if two entries share the id, the later one is
                    // returned.
                    if (playerBuildings[i].GetComponent<BaseBuilding>().BuildingNetworkId == buildingId)
                    {
                        building = playerBuildings[i];
                    }
                }
                else
                {
                    Debug.LogWarning("building reference was null, which is weird!");
                }
            }

            if(building == null)
            {
                m_logger.BufferWarning("Tried to get a building with an ID that doesn't exist, or has possibly been destroyed. player ID: "
                    + playerId + ", building ID: " + buildingId.ToString() + ".");
            }

            return building;
        }


    }
}
