using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns every power link on the map and spreads power from the plants through them.
/// </summary>
public class PowerGrid
{
    /// <summary>
    /// Contains every link active on the specific map
    /// </summary>
    public List<PowerGridLink> m_PowerGridLinks;

    /// <summary>
    /// Reference to the particle emiitter used for analysing the links
    /// </summary>
    public GameObject m_powerGridParticles;

    /// <summary>
    /// Initializes a new instance of the <see cref="PowerGrid"/> class.
    /// </summary>
    /// <param name="_particles">Reference to the particle emitter to be used for link analaysis</param>
    public PowerGrid(GameObject _particles)
    {
        m_PowerGridLinks =  new List<PowerGridLink>();
        m_powerGridParticles = _particles;
    }

    /// <summary>
    /// Creates the power grid.
    /// </summary>
    /// <param name="_buildingList">A list of all of the buildings in the map</param>
    public void CreatePowerGrid(List<GameObject> _buildingList)
    {
        
        // Links are built for every building before any power is spread, because building a grid
        // resets each building to unpowered.
        for(int i = 0; i < _buildingList.Count; i++)
        {
            
            BuildPowerGrid(_buildingList[i]);
        }

        for(int i = 0; i < _buildingList.Count; i++)
        {
            if(_buildingList[i].GetComponent<BuildingPowerPlantScript>())
            {
                PowerUpBuildings(_buildingList[i]);
            } else if(_buildingList[i].GetComponent<BuildingCityScript>() && _buildingList[i].GetComponent<BuildingCityScript>().Distribute_power == 1)
            {
                PowerUpBuildings(_buildingList[i]);
            }
        }

        // Colours are applied last, after the powered flags are final.
        for(int k = 0; k < m_PowerGridLinks.Count; k++)
        {
            m_PowerGridLinks[k].UpdateLinkColoring();
        }
    }

    /// <summary>
    /// Powers up buildings
    /// </summary>
    /// <param name="_building">The building that is to be powered</param>
    void PowerUpBuildings(GameObject _building)
    {        
        // The flag is set before recursing, so a cycle in the grid does not loop forever.
        _building.GetComponent<BaseBuilding>().SetBuildingPowered(true);
        List<GameObject> powerBuildings = new List<GameObject>();
        powerBuildings = _building.GetComponent<BaseBuilding>().GetPowergridList();
        for(int i = 0; i < powerBuildings.Count; i++)
        {
            if(! powerBuildings[i].GetComponent<BaseBuilding>().IsBuildingPowered() )
            {
                PowerUpBuildings(powerBuildings[i]);
            }
        }
    }

    /// <summary>
    /// Builds the power grid of the selected building
    /// </summary>
    /// <param name="_building">The building whose powergrid is to be build</param>
    void BuildPowerGrid(GameObject _building)
    {

        //if ClearLinkFromBuilding called somewhere. outside of the PowerGrid.. make sure to destroy the link and clear the list AFTER that..
        if(_building.GetComponent<BaseBuilding>().m_destroyPowerGridLinks)
        {
            ClearLinkFromBuilding(_building);
            _building.GetComponent<BaseBuilding>().m_destroyPowerGridLinks = false;
        }
        bool firstLink = true;

        _building.GetComponent<BaseBuilding>().SetBuildingPowered(false);

        List<GameObject> powerBuildings = new List<GameObject>();
        powerBuildings = _building.GetComponent<BaseBuilding>().GetPowergridList();
        // Walks backwards because null entries are removed from the building's list during the
        // loop.
        for(int i = powerBuildings.Count -1; i >= 0; i--)
        {
            if(powerBuildings[i] == null)
            {
                _building.GetComponent<BaseBuilding>().RemovePowerGridLink(null);
            }
            else
            {
                firstLink = true;
                for(int j = 0; j < m_PowerGridLinks.Count; j++)
                {
                    // Links are not directed: CheckIfLinked matches either order, so each pair
                    // gets one link.
                    if(m_PowerGridLinks[j].CheckIfLinked(_building, powerBuildings[i]))
                    {
                        firstLink = false;
                        break;
                    }
                }

                if(firstLink)
                {
                    PowerGridLink aLink = new PowerGridLink(_building, powerBuildings[i], m_powerGridParticles);
                    m_PowerGridLinks.Add(aLink);
                    // Recursing only after a new link means each newly reached neighbour is
                    // processed, and already linked pairs stop the walk.
                    BuildPowerGrid(powerBuildings[i]);
                }
            }
        }
    }

    /// <summary>
    /// Clears every powerline in powerGridLinks list
    /// </summary>
    void ClearDeadLinks()
    {
        for(int i = m_PowerGridLinks.Count - 1; i >= 0 ; i--)
        {
            if(m_PowerGridLinks[i].GetStart() == null || m_PowerGridLinks[i].GetEnd() == null)
            {
                m_PowerGridLinks[i].DestroyLink();
                m_PowerGridLinks.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Clears the powerLinkss from the specified building
    /// </summary>
    /// <param name="_building">Building that is to be cleared from powerlinks</param>
    public void ClearLinkFromBuilding(GameObject _building)
    {
        for(int i = m_PowerGridLinks.Count - 1; i >= 0 ; i--)
        {
            if(m_PowerGridLinks[i].GetStart() == _building || m_PowerGridLinks[i].GetEnd() == _building)
            {
                m_PowerGridLinks[i].DestroyLink();
                m_PowerGridLinks.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Emits particles from every powerline in the list
    /// </summary>
    /// <param name="_enabled">Sets the particles active or inactive</param>
    public void PowergridLinkParticleEmitting(bool _enabled)
    {
        for(int i = 0; i < m_PowerGridLinks.Count; i++)
        {
            m_PowerGridLinks[i].EmitParticles(_enabled);
        }
    }

    /// <summary>
    /// Destroys the matching link objects and unlinks both buildings, but leaves the entries in
    /// m_PowerGridLinks.
    /// </summary>
    public void RemoveGridBetween(GameObject _s, GameObject _e)
    { 
        for(int i = m_PowerGridLinks.Count - 1; i >= 0 ; i--)
        {
            // only find the right changed links... 
            if((m_PowerGridLinks[i].GetStart() == _s && m_PowerGridLinks[i].GetEnd() == _e ) || (m_PowerGridLinks[i].GetStart() == _e && m_PowerGridLinks[i].GetEnd() == _s))
            {
                m_PowerGridLinks[i].DestroyLink();
                _s.GetComponent<BaseBuilding>().RemovePowerGridLink(_e);
                _e.GetComponent<BaseBuilding>().RemovePowerGridLink(_s);
      
            }
        }

    }
    

    /// <summary>
    /// Rebuilds the powergrids on given objcts
    /// </summary>
    /// <param name="_buildingList">List of gameobjects that are to be rebuilt</param>
    public void RebuildPowergrids(List<GameObject> _buildingList)
    {
        for(int i = m_PowerGridLinks.Count - 1; i >= 0 ; i--)
        {
            m_PowerGridLinks[i].DestroyLink();
            m_PowerGridLinks.RemoveAt(i);
        }
        CreatePowerGrid(_buildingList);

    }
}
