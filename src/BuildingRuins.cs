using System;
using UnityEngine;
using Interplanetary;

/*
	When a building is destroyed in combat, the Ruins are left behind.
*/

public class BuildingRuins : BaseBuilding
{
	private int TurnsToDisappear;
	private int m_turnCounter = 0;

	/*
		Ruins use materials and energy from the building they are produced from.
		The rest stays the same as the BaseBuilding.
	*/
	public void InitRuinsBuilding(GameObject oldBuilding)
	{
		transform.position = oldBuilding.transform.position;
		transform.rotation = oldBuilding.transform.rotation;
		// lossyScale is copied into localScale, which matches the old world scale only if the new
		// parent is not scaled.
		transform.localScale = oldBuilding.transform.lossyScale;

		Material_cost_build = oldBuilding.GetComponent<BaseBuilding>().Material_cost_build;
		Energy_cost_build = oldBuilding.GetComponent<BaseBuilding>().Energy_cost_build;
		Ruins_remove_cost_material = oldBuilding.GetComponent<BaseBuilding>().Ruins_remove_cost_material;
		Ruins_remove_cost_energy = oldBuilding.GetComponent<BaseBuilding>().Ruins_remove_cost_energy;

		//Random rotation for Y, so we don't get weirdly oriented ruins
		gameObject.transform.Rotate(gameObject.transform.forward, UnityEngine.Random.Range(0, 360));
		gameObject.transform.parent = oldBuilding.transform.parent;
		gameObject.GetComponent<BaseBuilding>().BuildingColor = oldBuilding.GetComponent<BaseBuilding>().BuildingColor;
		// Zero connectors, so ruins take no part in the power grid.
		gameObject.GetComponent<BaseBuilding>().Power_connectors = 0;
		gameObject.GetComponent<BaseBuilding>().OwnerNetworkId = oldBuilding.GetComponent<BaseBuilding>().OwnerNetworkId;
		gameObject.GetComponent<BaseBuilding>().BuildingNetworkId = oldBuilding.GetComponent<BaseBuilding>().BuildingNetworkId;

		// Taken from the destroyed building; with 0 or 1 the ruins are marked dead on the first
		// round start.
		TurnsToDisappear = oldBuilding.GetComponent<BaseBuilding>().Ruins_turns;

		// The ruins must be parented to a body with a CelestialBody, since its network ID
		// registers them.
		GameManager.GetCurrentGameManager.ManuallyBuildBuilding(gameObject, gameObject.GetComponent<BaseBuilding>().BuildingNetworkId, gameObject.transform.parent.gameObject.GetComponent<CelestialBody>().PlanetNetworkID);
	}

	/*
		Check turns left for ruins disappearing
	*/
	public override void BuildingRoundStartActions()
	{
		// Counted before the check, so Ruins_turns of 3 marks the ruins dead at the third round
		// start.
		m_turnCounter++;

		if (m_turnCounter >= TurnsToDisappear)
		{
			m_isAlive = false;
		}

		base.BuildingRoundStartActions();
	}
}
