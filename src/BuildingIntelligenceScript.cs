/*
 * A building holding an intelligence production value that starts at 0 and changes only through
 * its setter.
 */
using UnityEngine;

public class BuildingIntelligenceScript : BaseBuilding 
{
	private int m_intelligenceProduction = 0;

    public int GetIntelligenceProduction() 
	{
        return m_intelligenceProduction;
    }

    public void SetIntelligenceProduction(int intelligenceProduction) 
	{
        m_intelligenceProduction = intelligenceProduction;
    }
}
