/*
 * Puts a building onto a planet found through the current GameManager's solar system, then records
 * the placed object in the BuildingCollection given to the constructor. One overload registers the
 * object under an id the caller supplies and returns it. The other has the collection hand out a
 * new id and then notifies the server through NetworkMultiplayer.
 */
using UnityEngine;

namespace Interplanetary
{
    public class BuildingBuilder
    {
        private BuildingCollection m_buildings;

        public BuildingBuilder(BuildingCollection buildings)
        {
            m_buildings = buildings;
        }

        public GameObject BuildBuildingOnPlanet(GameObject building, Identifier buildingId, Identifier planetId)
        {
            GameObject newBuilding = placeBuildingOnPlanet(building, planetId);

            m_buildings.RegisterNewBuilding(newBuilding, buildingId);

            return newBuilding;
        }

        public BuildingCollection GetBuildingCollection()
        {
            return m_buildings;
        }

        /// <summary>
        /// Lets the collection draw a fresh id, so the server is told only after the building has
        /// been registered locally.
        /// </summary>
        public void BuildBuildingOnPlanet(GameObject building, Identifier planetId)
        {
            GameObject newBuilding = placeBuildingOnPlanet(building, planetId);

            m_buildings.RegisterNewBuilding(newBuilding);

            NetworkMultiplayer.TellServerBuildingWasBuilt(building, planetId);
        }

        private GameObject placeBuildingOnPlanet(GameObject building, Identifier planetId)
        {
            GameManager gameManager = GameManager.GetCurrentGameManager;
            SolarSystemScript solarSystem =  gameManager.GetSolarSystem().GetComponent<SolarSystemScript>();
            CelestialBody planet =  solarSystem.GetPlanet(planetId).GetComponent<CelestialBody>();

            GameObject newBuilding = planet.AddBuilding(building);

            return newBuilding;
        }
    }
}
