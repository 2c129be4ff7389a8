/*
 * Base for power plant buildings, holding an energy production value that is 0 until it is set.
 */
using UnityEngine;

public class BuildingPowerPlantScript : BaseBuilding {

	private int m_energyProduction = 0;

    public int GetEnergyProduction() 
	{
        return m_energyProduction;
    }

    public void SetEnergyProduction(int energyProduction) 
	{
        m_energyProduction = energyProduction;
    }
}
