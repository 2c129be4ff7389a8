/*
 * A force-field defence that sets its Explosion type to FORCE_FIELD and shields buildings. It
 * stops a projectile when its own building type is among that projectile's intercepting defences,
 * the hit point or the struck building lies within Building_range_radius, and the inherited
 * ProjectileIntercepted roll succeeds. Each stopped projectile's ID is stored, so this building
 * stops the same projectile only once until the list is cleared.
 */
using System;
using UnityEngine;
using Interplanetary;

public class BuildingForceFieldScript : BuildingDefenceSystemScript 
{
    private Log m_logger;

    public override void Awake()
    {
        base.Awake();
        Explosion = ExplosionType.FORCE_FIELD;
        m_logger = new Log("force_field_building");
    }
 
    public override void InitBuilding(PlayerData _buildingOwner)
    {
        base.InitBuilding(_buildingOwner);
    }

    public override bool IsBuildingProtectedFromDamage(GameObject building, BaseProjectile projectile, Vector3 hitPosition)
    {
        bool isProtected = false;

        if ((m_buildingOwnerPlayer != null && projectile.InterceptingDefences.Contains(BuildingType))
            //Check if projectile hasn't already been intercepted
            && !m_interceptedProjectileIds.Contains(projectile.ProjectileNetworkID))
        {
            bool hitIsInsideRange    = Vector3.Distance(gameObject.transform.position, hitPosition) <= Building_range_radius;
            bool buildingIsInsideRange = Vector3.Distance(gameObject.transform.position, building.transform.position) <= Building_range_radius;

            // Either test suffices: with range 10, a hit 12 units away still counts if the struck
            // building is 8 units away.
            if (hitIsInsideRange || buildingIsInsideRange)
            {
                isProtected = ProjectileIntercepted();
            }
        }
        else if (m_buildingOwnerPlayer == null)
        {
            m_logger.BufferDebug("Defence building does not have an owner. Cannot determine how much power owner has left, since there is no owner. I have a feeling this should never happen, and there is a bug somewhere.");
            isProtected = false;
        }

        if (isProtected)
        {
            m_interceptedProjectileIds.Add(projectile.ProjectileNetworkID);
        }

        return isProtected;
    }
}
