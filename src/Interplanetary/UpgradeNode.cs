/*
 * Holds one upgrade's data, loaded from a table row, and applies it to a building. Each
 * ApplyBasicBuildingUpgrade call moves the upgrade one step: it counts TurnsToBuild down while the
 * upgrade is inactive, sets Active once the count is zero, and from then on adds the per-turn
 * yields and stealth to the given BaseBuilding through GetModifiedValue_Int. CopyNode clones a
 * node, so a copy's countdown and Active flag change apart from the original's.
 */
using Interplanetary;
using UnityEngine;
using System.Collections.Generic;

namespace Interplanetary
{
    /// <summary>
    /// This is a class to build up nodes, mainly lists of nodes
    /// </summary>
    public class UpgradeNode
    {
        public UpgradeNode()
        {

        }


        #region Necessary Information

        public string Name { get; set; }
        public string Id { get; set; }//The id (referintal ID) of the building that this upgrade node belongs to
        public string Category { get; set; }
        public int Category_OrderNumber { get; set; }
        public int Upgrade_Type { get; set; }
        public string Icon { get; set; }
        public int Limit_Amount { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// ApplyBasicBuildingUpgrade sets this to true once TurnsToBuild is zero. Nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool Active { get; set; }
        public bool Yielded { get; set; }


        //Resource costs
        public int Material_cost_build { get; set; }
        public int Material_cost_remove { get; set; }
        public int Material_extract_type1_turn { get; set; }
        public int Material_extract_type2_turn { get; set; }
        public int Material_extract_type3_turn { get; set; }
        public int Material_yield_turn { get; set; }
        /// <summary>
        /// Modifiers are fractions added to one before multiplying: 0.25 means a quarter more, and
        /// 0 means no change.
        /// </summary>
        public float Material_yield_modifier { get; set; }

        public int Energy_cost_build { get; set; }
        public int Energy_cost_remove { get; set; }
        public int Energy_yield_turn { get; set; }
        public float Energy_yield_modifier { get; set; }

        public int Science_cost_build { get; set; }
        public int Science_cost_remove { get; set; }
        public int Science_yield_turn { get; set; }
        public float Science_yield_modifier { get; set; }

        public int Intelligence_cost_build { get; set; }
        public int Intelligence_cost_remove { get; set; }
        public int Intelligence_yield_turn { get; set; }
        public float Intelligence_yield_modifier { get; set; }

        public int Counterintelligence_cost_build { get; set; }
        public int Counterintelligence_cost_remove { get; set; }
        public int Counterintelligence_yield_turn { get; set; }
        public float Counterintelligence_yield_modifier { get; set; }


        //Tech- & Building- & Upgrade requirements
        public List<string> Tech_requirements { get; set; }
        public List<string> Building_requirements { get; set; }
        public List<string> Project_requirements { get; set; }
        public List<string> Upgrade_requirements { get; set; }

        //Turns to build/remove
        public int TurnsToBuild { get; set; }
        public int TurnsToRemove { get; set; }

        #endregion

        #region visibility

        public int Health { get; set; }
        public float Health_modifier { get; set; }

        /// <summary>
        /// Stealth and Stealth_modifier are applied to the building's Visibility value, not to a
        /// stealth field.
        /// </summary>
        public int Stealth { get; set; }
        public float Stealth_modifier { get; set; }

        #endregion

        #region Weapon wombo combo

        public float Range { get; set; }
        public float Range_modifier { get; set; }

        public int Intercept { get; set; }
        public float Intercept_modifier { get; set; }

        public int Probability { get; set; }
        public float Probability_modifier { get; set; }

        public int Damage { get; set; }
        public float Damage_modifier { get; set; }
        public int Damage_to_population { get; set; }
        public float Damage_to_population_modifier { get; set; }

        public int ShootCost { get; set; }
        public float ShootCost_modifier { get; set; }


        #endregion

        #region Projectile


        public int Radius { get; set; }
        public float Radius_modifier { get; set; }

        public int FlightDuration { get; set; }
        public float FlightDuration_modifier { get; set; }

        public int SplitAmount { get; set; }
        public float SplitAmount_modifier { get; set; }

        public int SeekRange { get; set; }
        public float SeekRange_modifier { get; set; }

        #endregion


        /// <summary>
        /// MemberwiseClone copies each property value, but the four requirement lists are
        /// references. The copy and the original therefore share the same List instances, and
        /// adding to one node's list changes the other's.
        /// </summary>
        public UpgradeNode CopyNode()
        {
            return (UpgradeNode)MemberwiseClone();
        }


        /// <summary>
        /// With TurnsToBuild 2, the first call drops it to 1 and the second to 0; only the third
        /// call sets Active and applies the bonuses, so effects start on call TurnsToBuild + 1.
        /// After that, each call applies them again on top of the building's current values. A
        /// material yield of 10 with direct value 2 and modifier 0.5 becomes 18, then 30.
        /// </summary>
        public void ApplyBasicBuildingUpgrade(BaseBuilding _building)
        {
            //Project instantly completed
            if (TurnsToBuild == 0 && !Active)
                Active = true;

            //Project complete
            if (Active)
            {
                // Yields
                _building.Material_yield_turn = GetModifiedValue_Int(_building.Material_yield_turn,
                    Material_yield_modifier, Material_yield_turn);
                _building.Energy_yield_turn = GetModifiedValue_Int(_building.Energy_yield_turn, Energy_yield_modifier,
                    Energy_yield_turn);
                _building.Science_yield_turn = GetModifiedValue_Int(_building.Science_yield_turn,
                    Science_yield_modifier, Science_yield_turn);
                _building.Intel_yield_turn = GetModifiedValue_Int(_building.Intel_yield_turn,
                    Intelligence_yield_modifier, Intelligence_yield_turn);
                _building.Counterintel_yield_turn = GetModifiedValue_Int(_building.Counterintel_yield_turn,
                    Counterintelligence_yield_modifier, Counterintelligence_yield_turn);

                // Visibility
                _building.Visibility = GetModifiedValue_Int(_building.Visibility, Stealth_modifier, Stealth);
            }

            // Reduce construction time by one turn
            if (TurnsToBuild > 0 && !Active)
                TurnsToBuild -= 1;
        }


        public void ApplyDefenceUpgrades(BaseBuilding _building)
        {
        }

        public void ApplyWeaponUpgrades(BuildingWeaponSystemScript _building)
        {
        }

        public void ApplyProjectileUpgrades(BaseProjectile _projectile)
        {
        }

        public bool UpgradeRequirementsMet(PlayerData _player)
        {

            return true;
        }


        /// <summary>
        /// Gets the modified int value due to upgrades. If one of the arguments is 0 then it is ignored.
        /// 
        /// NOTE: 
        /// The direct upgrade value is added before the modifier which means the upgraded volue is the same as:
        /// (_originalValue + _directUpgradeValue) * (1 + _upgradeModifier)
        /// 
        /// Use this if upgrades supposes also to increase the value with a fixed value not just a modifier.
        /// This is mainly for multi ranged weapons where the base value sometimes is 0 like in radius for
        /// kinetic weapons.
        /// </summary>
        /// <param name="_originalValue">Base value.</param>
        /// <param name="_upgradeModifier">Modifier value from upgrades.</param>
        /// <param name="_directUpgradeValue">The direct upgrade value</param>
        /// <returns></returns>
        private int GetModifiedValue_Int(int _originalValue, float _upgradeModifier, int _directUpgradeValue)
        {
            // Original 10 with direct value 2 and modifier 0.25 gives 12 * 1.25 = 15. The int cast
            // truncates toward zero, so a result of 12.5 is returned as 12, and -12.5 as -12.
            if (_directUpgradeValue != 0 && _upgradeModifier != 0)
                return (int)((_originalValue + _directUpgradeValue) * (1 + _upgradeModifier));

            // With no modifier there is no float math, so the sum is exact: 10 plus 2 gives 12.
            if (_directUpgradeValue != 0)
                return _originalValue + _directUpgradeValue;

            // A negative modifier lowers the value: 10 with -0.5 gives 5, and a modifier of -1
            // gives 0.
            if (_upgradeModifier != 0)
                return (int)(_originalValue * (1 + _upgradeModifier));

            return _originalValue;
        }


        /// <summary>
        /// Takes the same branches as GetModifiedValue_Int but keeps the fraction: 10 with modifier
        /// 0.25 returns 12.5 instead of 12.
        /// </summary>
        private float GetModifiedValue_Float(float _originalValue, float _upgradeModifier, int _directUpgradeValue)
        {
            if (_directUpgradeValue != 0 && _upgradeModifier != 0)
                return (_originalValue + _directUpgradeValue) * (1 + _upgradeModifier);

            if (_directUpgradeValue != 0)
                return _originalValue + _directUpgradeValue;

            if (_upgradeModifier != 0)
                return _originalValue * (1 + _upgradeModifier);

            return _originalValue;
        }


    }
}
