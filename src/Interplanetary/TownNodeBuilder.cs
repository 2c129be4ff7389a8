/*
 * Loads town stats from a table file. Each row read by FileReader.ReadTable becomes one
 * TownValueNode, its properties are filled from the matching columns, and the nodes are returned
 * in row order.
 */
using System.Collections.Generic;
using Interplanetary;

namespace Interplanetary
{
    public static class TownNodeBuilder
    {
        /// <summary>
        /// Every column except id is read as an int, and an empty table gives an empty list. No
        /// value is derived here, so each node holds exactly what the file gives.
        /// </summary>
        public static List<TownValueNode> ConstructTownNodeList(string filepath)
        {
            List<TownValueNode> l_returnList = new List<TownValueNode>();
            List<DataTable> l_fileReadTable = FileReader.ReadTable(filepath);

            foreach (DataTable l_techRow in l_fileReadTable)
            {
                TownValueNode l_townNode = new TownValueNode();

                l_townNode.ID = l_techRow.GetStringValue("id");
                l_townNode.icon = l_techRow.GetIntValue("icon");
                l_townNode.Hitpoints = l_techRow.GetIntValue("hitpoints");
                l_townNode.Population = l_techRow.GetIntValue("population");
                l_townNode.Population_max = l_techRow.GetIntValue("population_max");
                l_townNode.Condition = l_techRow.GetIntValue("condition");
                l_townNode.Visibility = l_techRow.GetIntValue("visibility");
                l_townNode.Building_size_radius = l_techRow.GetIntValue("building_size_radius");
                l_townNode.Building_range_radius = l_techRow.GetIntValue("building_range_radius");
                l_townNode.Power_requirement = l_techRow.GetIntValue("power_requirement");
                l_townNode.Power_connectors = l_techRow.GetIntValue("power_connectors");
                l_townNode.Power_range_radius = l_techRow.GetIntValue("power_range_radius");
                l_townNode.Power_multiplier = l_techRow.GetIntValue("power_multiplier");
                // Population_modifier is read last, after the power columns. The order does not
                // matter, because each assignment stands alone.
                l_townNode.Population_modifier = l_techRow.GetIntValue("population_modifier");

                l_returnList.Add(l_townNode);
            }
            return l_returnList;
        }
    }
}
