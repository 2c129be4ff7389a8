/*
 * Loads every upgrade from a table file. ConstructUpgradeNodeList reads the rows through
 * FileReader.ReadTable and fills one new UpgradeNode per row from columns named like its
 * properties. Active and Yielded have no column, so each returned node starts inactive and not
 * yielded, and its TurnsToBuild later drives ApplyBasicBuildingUpgrade. The list keeps row order,
 * and each call builds a new set of nodes.
 */
using System;
using System.Collections.Generic;
using Interplanetary;

namespace Interplanetary
{
    public static class UpgradeNodeBuilder
    {
        /// <summary>
        /// Returns an empty list for a table with no rows. Id values are not checked for
        /// uniqueness, so every row that shares an Id appears in the list.
        /// </summary>
        public static List<UpgradeNode> ConstructUpgradeNodeList(string filepath)
        {
            List<UpgradeNode> l_returnList = new List<UpgradeNode>();
            List<DataTable> l_fileReadTable = FileReader.ReadTable(filepath);

            foreach (DataTable l_upgradeRow in l_fileReadTable)
            {
                UpgradeNode l_upgradeNode = new UpgradeNode();

                // The column keys here are written exactly as the property names, with capitals,
                // unlike the lower-case keys in the tech and town builders.
                l_upgradeNode.Name = l_upgradeRow.GetStringValue("Name");
                l_upgradeNode.Id = l_upgradeRow.GetStringValue("Id");
                l_upgradeNode.Category = l_upgradeRow.GetStringValue("Category");
                l_upgradeNode.Category_OrderNumber = l_upgradeRow.GetIntValue("Category_OrderNumber");
                l_upgradeNode.Upgrade_Type = l_upgradeRow.GetIntValue("Upgrade_Type");
                l_upgradeNode.Limit_Amount = l_upgradeRow.GetIntValue("Limit_Amount");
                l_upgradeNode.Icon = l_upgradeRow.GetStringValue("Icon");
                l_upgradeNode.Description = l_upgradeRow.GetStringValue("Description");

                // Material_cost_remove is read from the row like the other removal costs.
                l_upgradeNode.Material_cost_build = l_upgradeRow.GetIntValue("Material_cost_build");
                l_upgradeNode.Material_cost_remove = l_upgradeRow.GetIntValue("Material_cost_remove");
                l_upgradeNode.Material_extract_type1_turn = l_upgradeRow.GetIntValue("Material_extract_type1_turn");
                l_upgradeNode.Material_extract_type2_turn = l_upgradeRow.GetIntValue("Material_extract_type2_turn");
                l_upgradeNode.Material_extract_type3_turn = l_upgradeRow.GetIntValue("Material_extract_type3_turn");
                l_upgradeNode.Material_yield_turn = l_upgradeRow.GetIntValue("Material_yield_turn");
                // Modifier columns are read as floats and flat amounts as ints.
                // ApplyBasicBuildingUpgrade adds the flat amount first and then scales by one plus
                // the modifier.
                l_upgradeNode.Material_yield_modifier = l_upgradeRow.GetFloatValue("Material_yield_modifier");

                l_upgradeNode.Energy_cost_build = l_upgradeRow.GetIntValue("Energy_cost_build");
                l_upgradeNode.Energy_cost_remove = l_upgradeRow.GetIntValue("Energy_cost_remove");
                l_upgradeNode.Energy_yield_turn = l_upgradeRow.GetIntValue("Energy_yield_turn");
                l_upgradeNode.Energy_yield_modifier = l_upgradeRow.GetFloatValue("Energy_yield_modifier");

                l_upgradeNode.Science_cost_build = l_upgradeRow.GetIntValue("Science_cost_build");
                l_upgradeNode.Science_cost_remove = l_upgradeRow.GetIntValue("Science_cost_remove");
                l_upgradeNode.Science_yield_turn = l_upgradeRow.GetIntValue("Science_yield_turn");
                l_upgradeNode.Science_yield_modifier = l_upgradeRow.GetFloatValue("Science_yield_modifier");

                l_upgradeNode.Intelligence_cost_build = l_upgradeRow.GetIntValue("Intelligence_cost_build");
                l_upgradeNode.Intelligence_cost_remove = l_upgradeRow.GetIntValue("Intelligence_cost_remove");
                l_upgradeNode.Intelligence_yield_turn = l_upgradeRow.GetIntValue("Intelligence_yield_turn");
                l_upgradeNode.Intelligence_yield_modifier = l_upgradeRow.GetFloatValue("Intelligence_yield_modifier");

                l_upgradeNode.Counterintelligence_cost_build = l_upgradeRow.GetIntValue("Counterintelligence_cost_build");
                l_upgradeNode.Counterintelligence_cost_remove = l_upgradeRow.GetIntValue("Counterintelligence_cost_remove");
                l_upgradeNode.Counterintelligence_yield_turn = l_upgradeRow.GetIntValue("Counterintelligence_yield_turn");
                l_upgradeNode.Counterintelligence_yield_modifier = l_upgradeRow.GetFloatValue("Counterintelligence_yield_modifier");

                // Requirement IDs are stored as string collections, and UpgradeNode.CopyNode
                // shares these list objects between copies.
                l_upgradeNode.Tech_requirements = l_upgradeRow.GetStringCollection("Tech_requirements");
                l_upgradeNode.Building_requirements = l_upgradeRow.GetStringCollection("Building_requirements");
                l_upgradeNode.Project_requirements = l_upgradeRow.GetStringCollection("Project_requirements");
                l_upgradeNode.Upgrade_requirements = l_upgradeRow.GetStringCollection("Upgrade_requirements");

                // A TurnsToBuild of 0 makes the upgrade active on its first
                // ApplyBasicBuildingUpgrade call; a larger value delays that by the same number of
                // calls.
                l_upgradeNode.TurnsToBuild = l_upgradeRow.GetIntValue("TurnsToBuild");
                l_upgradeNode.TurnsToRemove = l_upgradeRow.GetIntValue("TurnsToRemove");

                l_upgradeNode.Health = l_upgradeRow.GetIntValue("Health");
                l_upgradeNode.Health_modifier = l_upgradeRow.GetFloatValue("Health_modifier");
                // When the upgrade is applied, Stealth and Stealth_modifier change the building's
                // Visibility.
                l_upgradeNode.Stealth = l_upgradeRow.GetIntValue("Stealth");
                l_upgradeNode.Stealth_modifier = l_upgradeRow.GetFloatValue("Stealth_modifier");
                // Range is the only flat combat value read as a float, matching its float
                // property; the other flat combat values go through GetIntValue.
                l_upgradeNode.Range = l_upgradeRow.GetFloatValue("Range");
                l_upgradeNode.Range_modifier = l_upgradeRow.GetFloatValue("Range_modifier");
                l_upgradeNode.Intercept = l_upgradeRow.GetIntValue("Intercept");
                l_upgradeNode.Intercept_modifier = l_upgradeRow.GetFloatValue("Intercept_modifier");
                l_upgradeNode.Probability = l_upgradeRow.GetIntValue("Probability");
                l_upgradeNode.Probability_modifier = l_upgradeRow.GetFloatValue("Probability_modifier");
                l_upgradeNode.Damage = l_upgradeRow.GetIntValue("Damage");
                l_upgradeNode.Damage_modifier = l_upgradeRow.GetFloatValue("Damage_modifier");
                l_upgradeNode.Damage_to_population = l_upgradeRow.GetIntValue("Damage_to_population");
                l_upgradeNode.Damage_to_population_modifier = l_upgradeRow.GetFloatValue("Damage_to_population_modifier");
                l_upgradeNode.ShootCost = l_upgradeRow.GetIntValue("ShootCost");
                l_upgradeNode.ShootCost_modifier = l_upgradeRow.GetFloatValue("ShootCost_modifier");
                l_upgradeNode.Radius = l_upgradeRow.GetIntValue("Radius");
                l_upgradeNode.Radius_modifier = l_upgradeRow.GetFloatValue("Radius_modifier");
                l_upgradeNode.FlightDuration = l_upgradeRow.GetIntValue("FlightDuration");
                l_upgradeNode.FlightDuration_modifier = l_upgradeRow.GetFloatValue("FlightDuration_modifier");
                l_upgradeNode.SplitAmount = l_upgradeRow.GetIntValue("SplitAmount");
                l_upgradeNode.SplitAmount_modifier = l_upgradeRow.GetFloatValue("SplitAmount_modifier");
                l_upgradeNode.SeekRange = l_upgradeRow.GetIntValue("SeekRange");
                l_upgradeNode.SeekRange_modifier = l_upgradeRow.GetFloatValue("SeekRange_modifier");

                l_returnList.Add(l_upgradeNode);
            }
            return l_returnList;
        }
    }
}
