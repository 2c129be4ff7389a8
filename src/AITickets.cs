/*
 * Describes one building order for the AI build module. A TicketBuild starts with only a building
 * type; InstantiateBuilding creates the building object once and reads its build costs, so the
 * costs are zero before that call. Completion and failure are flags set from outside and read by
 * BuildModule, which removes the ticket on either.
 */
using UnityEngine;
using Interplanetary;

public class BaseTicket
{
    public BaseTicket()
    {
    }
}

public class TicketBuild : BaseTicket
{
    private PlayerData m_player;
    private BuildingType m_buildingType;
    private GameObject m_building;
    private GameObject m_buildingToConnectTo;

    private bool m_buildingIsBuilt;
    private bool m_buildingFailed;

    private int m_materialNeeded;
    private int m_energyNeeded;

    public int m_failSafeCalculator;

    public TicketBuild(string _buildingType, GameObject _buildingToConnectTo, PlayerData _player)
    {
        m_building = null;
        // The string ID is converted to a building type here, and no building exists yet.
        m_buildingType = _buildingType.GetTypeFromFileID();
        m_buildingToConnectTo = _buildingToConnectTo;
        m_player = _player;
    }
    public GameObject GetBuilding()
    {
        if (m_building != null) return m_building;

        Debug.Log("TicketBuild does not have building set. Returning null.");
        return null;
    }
    public void SetBuildingToConnect(GameObject _connectTo) { m_buildingToConnectTo = _connectTo; }
    public GameObject GetBuildingToConnect() { return m_buildingToConnectTo; }
    public void SetBuildingBuilt() { m_buildingIsBuilt = true; }
    public bool BuildingIsBuilt() { return m_buildingIsBuilt; }
    public void SetBuildingFailed(bool _failed) { m_buildingFailed = _failed; }
    public bool BuildingFailed() { return m_buildingFailed; }
    /// <summary>
    /// Strictly greater: 100 material against a cost of 100 is not enough.
    /// </summary>
    public bool EnoughResources(int _material, int _energy) { if (_material > m_materialNeeded && _energy > m_energyNeeded) return true; else return false; }
    public int GetMaterialCost() { return m_materialNeeded; }
    public int GetEnergyCost() { return m_energyNeeded; }
    public BuildingType GetBuildingType() { return m_buildingType; }
    public void InstantiateBuilding()
    {
        // The guard keeps BuildModule's repeated calls from creating more than one building per
        // ticket.
        if (m_building == null)
        {
            m_building = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().CreateBuilding(m_buildingType, m_player);
            m_materialNeeded = m_building.GetComponent<BaseBuilding>().Material_cost_build;
            m_energyNeeded = m_building.GetComponent<BaseBuilding>().Energy_cost_build;
        }
    }
    /// <summary>
    /// Used when a ticket is dropped, so its building object does not stay in the scene.
    /// </summary>
    public void DestroyBuilding()
    {
        if (m_building != null) UnityEngine.Object.Destroy(m_building);
    }
}
