using UnityEngine;
using System;
using System.Collections.Generic;
using Interplanetary;

/// <summary>
/// Base for defence buildings: shows a range indicator and rolls to intercept projectiles when
/// powered and when the owner has enough energy.
/// </summary>
public class BuildingDefenceSystemScript : BaseBuilding
{
    public GameObject RangePlanePrefab;
    public ExplosionType Explosion { get; protected set; }
    public float m_interceptionProbability;
    protected List<Identifier> m_interceptedProjectileIds;

    private Log m_logger;

    public override void Awake()
    {
        base.Awake();
        m_interceptedProjectileIds = new List<Identifier>();
        m_logger = new Log("defence_building_base");
    }

    public override void InitBuilding(PlayerData _buildingOwner)
    {
        base.InitBuilding(_buildingOwner);
        // The prefab field is replaced by the spawned instance, so the later checks refer to the
        // live indicator.
        RangePlanePrefab = Instantiate(RangePlanePrefab) as GameObject;
        RangePlanePrefab.renderer.material.color = Color.green;
        RangePlanePrefab.transform.position = gameObject.transform.position;
        RangePlanePrefab.transform.LookAt(gameObject.transform);
        // X and Y scale with the range radius so the plane matches the defended area.
        RangePlanePrefab.transform.localScale = new Vector3(Building_range_radius, Building_range_radius, 1.0f);
        RangePlanePrefab.transform.rotation = gameObject.transform.rotation;
        // Parented so the indicator moves and turns with the building.
        RangePlanePrefab.transform.parent = gameObject.transform;
    }

    public override void UpdateBuilding()
    {
        DefenceRadiusIndicatorUpdate();
        base.UpdateBuilding();
    }

    /// <summary>
    /// Shown only while selected; green when powered, red when not.
    /// </summary>
    private void DefenceRadiusIndicatorUpdate()
    {
        //If the defence radius indicator has not been initialized for any reason, don't try to update it either
        if (m_isBuilt && RangePlanePrefab != null)
        {
            //If building is selected, show the defence radius indicator
            if (m_isSelected == true && RangePlanePrefab.renderer.enabled == false)
            {
                RangePlanePrefab.renderer.enabled = true;
            }

            //If building is not selected, hide the defence radius indicator
            if (m_isSelected == false && RangePlanePrefab.renderer.enabled == true)
            {
                RangePlanePrefab.renderer.enabled = false;
            }

            //If building is powered up and the indicator is not currently green, set it to green
            if (m_isPowered && RangePlanePrefab.renderer.material.color == Color.red)
            {
                RangePlanePrefab.renderer.material.color = Color.green;
            }

            //If building is not powered and the indicator is currently green, set it to red
            if (!m_isPowered && RangePlanePrefab.renderer.material.color == Color.green)
            {
                RangePlanePrefab.renderer.material.color = Color.red;
            }
        }
    }

    public override void GetBuildingValues(PlayerData _buildingOwner)
    {
        base.GetBuildingValues(_buildingOwner);
        BuildingValueNode building_values = _buildingOwner.GetPlayerDataHandler().GetBuildingValues(BuildingType.GetFileID());
        m_interceptionProbability = building_values.Defence_interception_probability;
    }

    public virtual bool ProjectileIntercepted()
    {
        bool projectileIsIntercepted = false;

        if (IsBuildingPowered())
        {
            if (m_buildingOwnerPlayer != null)
            {
                if (m_buildingOwnerPlayer.GetPlayerEnergy() >= Energy_cost_use)
                {
                    // Float roll in 0 to 100; the energy is charged only on a successful
                    // interception, never on a miss.
                    float interceptionDiceRoll = UnityEngine.Random.Range(0f, 100f);

                    // A probability of 100 or more always succeeds, 0 intercepts only on a roll of
                    // exactly 0.
                    if (m_interceptionProbability >= interceptionDiceRoll)
                    {
                        m_buildingOwnerPlayer.UsePlayerEnergy(Energy_cost_use);
                        projectileIsIntercepted = true;
                    }
                    else
                    {
                        //Defence building interception roll failed;
                    }
                }
                else
                {
                    //Owner has no energy to power this building(i.e. intercept projectile
                }
            }
            else
            {
                m_logger.BufferDebug("Defence building does not have an owner. Cannot determine how much power owner has left, since there is no owner. I have a feeling this should never happen, and there is a bug somewhere.");
                projectileIsIntercepted = false;
            }
        }

        return projectileIsIntercepted;
    }

    /// <summary>
    /// Base defence protects nothing; subclasses decide.
    /// </summary>
    public virtual bool IsBuildingProtectedFromDamage(GameObject building, BaseProjectile projectile, Vector3 hitPosition)
    {
        return false;
    }

    public void ClearInterceptedProjectileIDs()
    {
        m_interceptedProjectileIds.Clear();
    }
}
