/*
 * A kinetic missile defence that sets its Explosion type to KINETIC_DEFENCE. It stops a projectile
 * only when the hit point itself lies within Building_range_radius, and neither the struck
 * building's position nor the owner is checked here.
 */
using System;
using UnityEngine;
using Interplanetary;

//For missile defence. Used to destroy enemy missiles with kinetic force
public class BuildingKineticDefenceScript : BuildingDefenceSystemScript
{
    public override void Awake()
    {
        base.Awake();
        Explosion = ExplosionType.KINETIC_DEFENCE;
    }

    public override void InitBuilding(PlayerData _buildingOwner)
    {
        base.InitBuilding(_buildingOwner);
    }

    public override bool IsBuildingProtectedFromDamage(GameObject building, BaseProjectile projectile, Vector3 hitPosition)
    {
        bool isProtected = false;

        if (projectile.InterceptingDefences.Contains(BuildingType) &&
            //Check if projectile hasn't already been intercepted
            !m_interceptedProjectileIds.Contains(projectile.ProjectileNetworkID))
        {
            // True when the hit lies within Building_range_radius; ProjectileIntercepted then
            // checks power, owner energy and the probability roll.
            bool hitIsOutSideRange = Vector3.Distance(gameObject.transform.position, hitPosition) <= Building_range_radius;

            if (hitIsOutSideRange)
            {
                isProtected = ProjectileIntercepted();
            }
            else
            {
                isProtected = false;
            }
        }

        if (isProtected)
        {
            m_interceptedProjectileIds.Add(projectile.ProjectileNetworkID);
        }

        return isProtected;
    }
}
