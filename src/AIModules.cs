/*
 * Holds the per-turn budgets and ticket lists that AICore steps through. Each module keeps its own
 * energy and material in the AIModules base, filled by GiveResources and cleared by
 * ResetResources, and all of them share AICore's ticket handler. The build module advances its
 * first ticket on each call, the shoot module passes all its tickets and its energy to the
 * handler, and the powergrid module keeps whatever list the handler returns. The update methods
 * return true once their work list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildModule : AIModules
{
    private List<TicketBuild> m_buildTickets;
    /// <summary>
    /// Ticket that already received an unpowered building to connect; this stops the same ticket
    /// from taking a second one on later calls.
    /// </summary>
    private TicketBuild m_connectedTicket;

    public BuildModule(AITicketHandler _ticketHandler)
    {
        m_buildTickets = new List<TicketBuild>();
        m_ticketHandler = _ticketHandler;
    }

    public void SetBuildTickets(List<TicketBuild> _tickets) { m_buildTickets = _tickets; }

    /// <summary>
    /// One step per call. The first ticket gets its building created, and if the budget does not
    /// strictly exceed its cost, that building is destroyed and the ticket dropped. Returns false
    /// while tickets remain and true when the list is empty.
    /// </summary>
    public bool UpdateBuildModule(List<TicketPowergrid> _unpowered)
    {
        if (m_buildTickets.Count > 0)
        {
            m_buildTickets[0].InstantiateBuilding();
            if (m_buildTickets[0].EnoughResources(m_material, m_energy))
            {
                // A power plant ticket takes the first unpowered building. AICore passes the
                // powergrid module's own list here, so RemoveAt also removes that building from
                // the module.
                if(m_buildTickets[0] != m_connectedTicket && m_buildTickets[0].GetBuilding().GetComponent<BuildingUnderConstScript>().GetActualBuildingPrefab().GetComponent<BuildingPowerPlantScript>() != null && _unpowered.Count > 0)
                {
                    m_connectedTicket = m_buildTickets[0];
                    m_buildTickets[0].SetBuildingToConnect(_unpowered[0].GetBuilding());
                    _unpowered.RemoveAt(0);
                }

                m_ticketHandler.HandleTicket(m_buildTickets[0]);
                // Cost is deducted only once the building is built; a ticket that is neither built
                // nor failed stays at the front for the next call.
                if (m_buildTickets[0].BuildingIsBuilt())
                {
                    m_energy -= m_buildTickets[0].GetEnergyCost();
                    m_material -= m_buildTickets[0].GetMaterialCost();
                    m_buildTickets.RemoveAt(0);
                }
                else if (m_buildTickets[0].BuildingFailed())
                {
                    m_buildTickets[0].DestroyBuilding();
                    m_buildTickets.RemoveAt(0);
                }
            }
            else
            {
                m_buildTickets[0].DestroyBuilding();
                m_buildTickets.RemoveAt(0);
            }

            return false;
        }
        return true;
    }
}


public class ShootModule : AIModules
{
    private List<TicketShoot> m_shootTickets;

    public ShootModule(AITicketHandler _ticketHandler)
    {
        m_shootTickets = new List<TicketShoot>();
        m_ticketHandler = _ticketHandler;
    }

    public void SetShootTickets(List<TicketShoot> _tickets) { m_shootTickets = _tickets; }

    public bool UpdateShootModule()
    {
        if(m_shootTickets.Count > 0)
        {
            // The handler spends from this module's energy through the reference.
            m_ticketHandler.HandleTickets(m_shootTickets, ref m_energy);

            return false;
        }
        return true;
    }
}


public class PowerGridModule : AIModules
{
    private List<TicketPowergrid> m_powergridTickets;

    public PowerGridModule(AITicketHandler _ticketHandler)
    {
        m_powergridTickets = new List<TicketPowergrid>();
        m_ticketHandler = _ticketHandler;
    }

    public void SetPowergridList(List<TicketPowergrid> _tickets) { m_powergridTickets = _tickets; }

    public List<TicketPowergrid> UpdatePowergridModule()
    {
        // The returned list replaces the stored one and is handed out by reference, so callers
        // that change it change this module's list.
        m_powergridTickets = m_ticketHandler.HandleTickets(m_powergridTickets);

        return m_powergridTickets;
    }

    public void ClearPowergridTickets() { m_powergridTickets.Clear(); }
}
public class DefenseModule : AIModules
{
    public DefenseModule()
    {

    }
}
public class AIModules
{
    protected int m_energy;
    protected int m_material;
    protected AITicketHandler m_ticketHandler;

    public AIModules()
    {

    }

    /// <summary>
    /// ResetResources followed by GiveResources sets a fresh budget; GiveResources alone adds, and
    /// negative amounts subtract.
    /// </summary>
    public void ResetResources() { m_energy = m_material = 0; }
    public void GiveResources(int _energy, int _material)
    {
        m_energy += _energy;
        m_material += _material;
    }
    public int GetEnergyLeft() { return m_energy; }
    public int GetMaterialLeft() { return m_material; }

}
