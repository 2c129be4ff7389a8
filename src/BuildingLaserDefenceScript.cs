/*
 * A defence building that adds no behaviour to BuildingDefenceSystemScript.
 */
using UnityEngine;
using Interplanetary;

public class BuildingLaserDefenceScript : BuildingDefenceSystemScript 
{
    public override void InitBuilding(PlayerData _buildingOwner)
    {
        base.InitBuilding(_buildingOwner);
    }
}
