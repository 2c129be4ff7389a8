/*
 * A building storing a material production value that is 0 until it is set.
 */
using UnityEngine;

public class BuildingMineScript : BaseBuilding 
{
	private int m_materialProduction = 0;

	public int GetMaterialProduction() 
	{
		return m_materialProduction;
	}

	public void SetMaterialProduction(int materialProduction) 
	{
		m_materialProduction = materialProduction;
	}
}
