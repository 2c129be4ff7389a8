/*
 * A building holding a counter-intelligence production value that starts at 0 and changes only
 * through its setter.
 */
using UnityEngine;

public class BuildingCounterIntelligenceScript : BaseBuilding 
{
	private int m_CIntelligenceProduction = 0;

    public int GetCIntelligenceProduction() 
	{
        return m_CIntelligenceProduction;
    }

    public void SetCIntelligenceProduction(int CIntelligenceProduction) 
	{
        m_CIntelligenceProduction = CIntelligenceProduction;
    }
}
