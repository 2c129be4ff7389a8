/*
 * A power plant type with no behaviour beyond BuildingPowerPlantScript.
 */
using UnityEngine;

public class BuildingPowerFusionScript : BuildingPowerPlantScript
{
}
