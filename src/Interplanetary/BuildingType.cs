/*
 * Lists every building kind and tags each with a BuildingCategory attribute (resource,
 * intelligence, defence, weapon or none) and an EnumFileId string key. Members are mostly grouped
 * by category. The three super weapons come after RUINS, so the weapon category does not form one
 * contiguous value range.
 */
using Interplanetary;

namespace Interplanetary
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order, CITY 0 through
    /// WEAPON_SUPER_MISSILE 19, so inserting or reordering one changes every later value.
    /// </summary>
    public enum BuildingType
    {
        /// <summary>
        /// The seven resource buildings, values 0 to 6, share the RESOURCE category.
        /// </summary>
        [BuildingCategory(BuildingCategory.RESOURCE)]
        [EnumFileId("city")]
        CITY,

        [BuildingCategory(BuildingCategory.RESOURCE)]
        [EnumFileId("MIkA_LIENEE")]
        TOWN,

        [BuildingCategory(BuildingCategory.RESOURCE)]
        [EnumFileId("mine_normal")]
        MINE_LAND,

        [BuildingCategory(BuildingCategory.RESOURCE)]
        [EnumFileId("mine_water")]
        MINE_WATER,

        [BuildingCategory(BuildingCategory.RESOURCE)]
        [EnumFileId("EI_VIELA")]
        POWER_PLANT_FUSION,

        [BuildingCategory(BuildingCategory.RESOURCE)]
        [EnumFileId("power_nuclear")]
        POWER_PLANT_NUCLEAR,

        [BuildingCategory(BuildingCategory.RESOURCE)]
        [EnumFileId("power_solar")]
        POWER_PLANT_SOLAR,

        /// <summary>
        /// INTELLIGENCE and COUNTER_INTELLIGENCE, values 7 and 8, are the only INTELLIGENCE
        /// entries.
        /// </summary>
        [BuildingCategory(BuildingCategory.INTELLIGENCE)]
        [EnumFileId("intel_array")]
        INTELLIGENCE,

        [BuildingCategory(BuildingCategory.INTELLIGENCE)]
        [EnumFileId("intel_hub")]
        COUNTER_INTELLIGENCE,

        // Defence starts

        [BuildingCategory(BuildingCategory.DEFENCE)]
        [EnumFileId("defense_forcefield")]
        DEFENCE_FORCE_FIELD,

        [BuildingCategory(BuildingCategory.DEFENCE)]
        [EnumFileId("defense_kinetic")]
        DEFENCE_KINETIC,

        [BuildingCategory(BuildingCategory.DEFENCE)]
        [EnumFileId("NOT_YET")]
        DEFENCE_LASER,

        // Defence stops

        // Weapons starts

        [BuildingCategory(BuildingCategory.WEAPON)]
        [EnumFileId("attack_railgun")]
        WEAPON_RAILGUN,

        [BuildingCategory(BuildingCategory.WEAPON)]
        [EnumFileId("attack_missile")]
        WEAPON_MISSILE,

        [BuildingCategory(BuildingCategory.WEAPON)]
        [EnumFileId("attack_laser")]
        WEAPON_LASER,

        // Weapons stops

        [BuildingCategory(BuildingCategory.NONE)]
        [EnumFileId("under_construction")]
        UNDER_CONSTRUCTION,

        /// <summary>
        /// RUINS (16), like UNDER_CONSTRUCTION (15), has category NONE.
        /// </summary>
        [BuildingCategory(BuildingCategory.NONE)]
        [EnumFileId("building_ruins")]
        RUINS,

        /// <summary>
        /// Super weapons take values 17 to 19, after RUINS, yet still carry the WEAPON category.
        /// </summary>
        [BuildingCategory(BuildingCategory.WEAPON)]
        [EnumFileId("attack_asteroid")]
        WEAPON_SUPER_RAILGUN,

        [BuildingCategory(BuildingCategory.WEAPON)]
        [EnumFileId("attack_solaser")]
        WEAPON_SUPER_LASER,

        [BuildingCategory(BuildingCategory.WEAPON)]
        [EnumFileId("attack_goo")]
        WEAPON_SUPER_MISSILE
    }
}
