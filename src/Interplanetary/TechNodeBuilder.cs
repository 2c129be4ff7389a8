/*
 * Builds the tech tree data from a table file. ConstructNodeList reads the rows through
 * FileReader.ReadTable, copies each row's named columns into a new TechNode, and then calls
 * CheckUnlocks to sum up the node's positive bonuses by display category. The returned list keeps
 * the file's row order, with one node per row. Nothing is cached, so each call reads the file
 * again.
 */
using System.Collections.Generic;
using Interplanetary;

namespace Interplanetary
{
    public static class TechNodeBuilder
    {
        /// <summary>
        /// Returns an empty list when the table has no rows. Parent and requirement IDs are kept as
        /// plain strings, and nothing here checks that they name other nodes in the list.
        /// </summary>
        public static List<TechNode> ConstructNodeList(string filepath)
        {
            List<TechNode> l_returnList = new List<TechNode>();
            List<DataTable> l_fileReadTable = FileReader.ReadTable(filepath);

            foreach (DataTable l_techRow in l_fileReadTable)
            {
                TechNode l_techNode = new TechNode();

                l_techNode.name = l_techRow.GetStringValue("name");
                l_techNode.ID = l_techRow.GetStringValue("id");
                l_techNode.tooltip = l_techRow.GetStringValue("tooltip");
                l_techNode.tech_position = l_techRow.GetIntValue("tech_position");
                l_techNode.tech_points = l_techRow.GetIntValue("tech_points");
                // Remaining research has no column of its own; it starts at the node's full cost.
                // A node with tech_points 40 begins with 40 left to research.
                l_techNode.tech_research_left = l_techNode.tech_points;
                l_techNode.tier = l_techRow.GetIntValue("tier");
                l_techNode.parentIDList = l_techRow.GetStringCollection("parent_ids");
                l_techNode.techReqIDList = l_techRow.GetStringCollection("tech_requirement_ids");
                l_techNode.projectReqIDList = l_techRow.GetStringCollection("project_requirement_ids");
                l_techNode.buildingReqIDList = l_techRow.GetStringCollection("building_requirement_ids");
                l_techNode.upgradeReqIDList = l_techRow.GetStringCollection("upgrade_requirement_ids");
                l_techNode.icon = l_techRow.GetIntValue("icon");
                // Modifier columns are read with GetFloatValue and yield columns with GetIntValue,
                // and CheckUnlocks treats both kinds the same way.
                l_techNode.pop_global_mod = l_techRow.GetFloatValue("pop_global_modifier");
                l_techNode.pop_growth_global_mod = l_techRow.GetFloatValue("pop_growth_global_modifier");
                l_techNode.pop_global_yield = l_techRow.GetIntValue("pop_global_yield");
                l_techNode.science_global_mod = l_techRow.GetFloatValue("science_global_modifier");
                l_techNode.science_global_yield = l_techRow.GetIntValue("science_global_yield");
                l_techNode.int_global_mod = l_techRow.GetFloatValue("intelligence_global_modifier");
                l_techNode.int_global_yield = l_techRow.GetIntValue("intelligence_global_yield");
                l_techNode.counterint_global_mod = l_techRow.GetFloatValue("counterintelligence_global_modifier");
                l_techNode.counterint_global_yield = l_techRow.GetIntValue("counterintelligence_global_yield");
                l_techNode.production_global_modifier = l_techRow.GetFloatValue("production_global_modifier");
                l_techNode.production_global_yield = l_techRow.GetIntValue("production_global_yield");
                l_techNode.material_global_modifier = l_techRow.GetFloatValue("material_global_modifier");
                l_techNode.material_yield = l_techRow.GetIntValue("material_yield");
                l_techNode.material_cost_modifier = l_techRow.GetFloatValue("material_cost_modifier");
                l_techNode.energy_global_modifier = l_techRow.GetFloatValue("energy_global_modifier");
                l_techNode.energy_cost_modifier = l_techRow.GetFloatValue("energy_cost_modifier");
                l_techNode.energy_yield = l_techRow.GetIntValue("energy_yield");
                l_techNode.morale_global_modifier = l_techRow.GetFloatValue("morale_global_modifier");
                l_techNode.morale_global_yield = l_techRow.GetIntValue("morale_global_yield");
                // This must stay after every modifier and yield assignment above, because
                // CheckUnlocks reads those fields from the node. Placed earlier, it would see
                // their default zeros and return fewer entries.
                l_techNode.techBoostsLists = CheckUnlocks(l_techNode);

                l_returnList.Add(l_techNode);
            }
            return l_returnList;
        }
        /// <summary>
        /// Maps each bonus category to one value for display. Only values above zero count, so zero
        /// or negative bonuses are left out, and a node with none of them gets an empty dictionary.
        /// Int yields are widened to float: science_global_yield 3 is stored as Science 3.0.
        /// </summary>
        static Dictionary<string, float> CheckUnlocks(TechNode node)
        {
            // A category keeps its first positive value; a later one of the same category is not
            // added. For example, a node with both Science modifier 0.1 and Science yield 2 shows
            // the modifier.
            Dictionary<string, float> returnDict = new Dictionary<string, float>();
            // Population Growth tries its values in this order: global modifier, then global
            // yield, then growth modifier. So pop_global_mod 0.2 together with
            // pop_growth_global_mod 0.5 stores 0.2.
            if (node.pop_global_mod > 0)
            {
                returnDict.TryAdd("Population Growth", node.pop_global_mod);
            }
            if (node.pop_global_yield > 0)
            {
                returnDict.TryAdd("Population Growth", node.pop_global_yield);
            }
            if (node.pop_growth_global_mod > 0)
            {
                returnDict.TryAdd("Population Growth", node.pop_growth_global_mod);
            }
            if (node.science_global_mod > 0)
            {
                returnDict.TryAdd("Science", node.science_global_mod);
            }
            if (node.science_global_yield > 0)
            {
                returnDict.TryAdd("Science", node.science_global_yield);
            }
            if (node.int_global_mod > 0)
            {
                returnDict.TryAdd("Intelligence", node.int_global_mod);
            }
            if (node.int_global_yield > 0)
            {
                returnDict.TryAdd("Intelligence", node.int_global_yield);
            }
            if (node.counterint_global_mod > 0)
            {
                returnDict.TryAdd("Counter Intelligence", node.counterint_global_mod);
            }
            if ( node.counterint_global_yield > 0)
            {
                returnDict.TryAdd("Counter Intelligence", node.counterint_global_yield);
            }
            if (node.production_global_modifier > 0)
            {
                returnDict.TryAdd("Production", node.production_global_modifier);
            }
            if (node.production_global_yield > 0)
            {
                returnDict.TryAdd("Production", node.production_global_yield);
            }
            // Material and Energy try the cost modifier before the global modifier and the yield.
            // A positive material_cost_modifier therefore hides both other Material values.
            if (node.material_cost_modifier > 0)
            {
                returnDict.TryAdd("Material", node.material_cost_modifier);
            }
            if (node.material_global_modifier > 0)
            {
                returnDict.TryAdd("Material", node.material_global_modifier);
            }
            if (node.material_yield > 0)
            {
                returnDict.TryAdd("Material", node.material_yield);
            }
            if (node.energy_cost_modifier > 0)
            {
                returnDict.TryAdd("Energy", node.energy_cost_modifier);
            }
            if (node.energy_global_modifier > 0)
            {
                returnDict.TryAdd("Energy", node.energy_global_modifier);
            }
            if (node.energy_yield > 0)
            {
                returnDict.TryAdd("Energy", node.energy_yield);
            }
            if (node.morale_global_modifier > 0)
            {
                returnDict.TryAdd("Morale", node.morale_global_modifier);
            }
            if (node.morale_global_yield > 0)
            {
                returnDict.TryAdd("Morale", node.morale_global_yield);
            }
            return returnDict;
        }
    }
}
