/*
 * Turns a tab-separated building table into BuildingValueNode objects. FileReader.ReadTable yields
 * one keyed DataTable per data column, and each column becomes one building whose properties are
 * looked up by row name. For example, a first column listing "id", "name" and so on, followed by
 * three building columns, produces three nodes in column order. A missing or unreadable file gives
 * an empty list.
 */
using System.Collections.Generic;
namespace Interplanetary {
public static class BuildingNodeBuilder
	{			
			// Construct from dt (Table of building columns)
			public static List<BuildingValueNode> ConstructBuildingNodeList(string filepath)
			{
				List<BuildingValueNode> nodes = new List<BuildingValueNode>();
				
				// Column 0 holds the row names and is not returned, so dts[0] below is the first
				// building's column, not the header column.
				List<DataTable> dts = FileReader.ReadTable(filepath); // all data columns
				
				foreach (DataTable dt in dts)
				{
					// Each pass builds a fresh node, and the empty lists set by its constructor
					// are then replaced by the collections read below.
					BuildingValueNode newBuilding = new BuildingValueNode();
					newBuilding.name = dt.GetStringValue("name");
					newBuilding.ID = dt.GetStringValue("id");
					newBuilding.tooltip = dt.GetStringValue("tooltip");
					newBuilding.icon = dt.GetIntValue("icon");
					// Assigned directly, so each node keeps whatever list instance
					// GetStringCollection returns for its column.
					newBuilding.techReqIDList = dt.GetStringCollection("tech_requirements_ids");
					newBuilding.buildReqIDList = dt.GetStringCollection("build_requirements_ids");
					newBuilding.projectReqIDList = dt.GetStringCollection("project_requirements_ids");
					newBuilding.validUpgradesList = dt.GetStringCollection("upgrades");
					newBuilding.Hitpoints = dt.GetIntValue("hitpoints");
					newBuilding.Condition = dt.GetIntValue("condition");
					newBuilding.Visibility = dt.GetIntValue("visibility");
					newBuilding.Scale = dt.GetFloatValue ("scale");
					newBuilding.Building_size_radius = dt.GetFloatValue("building_size_radius");
					newBuilding.Building_range_radius = dt.GetFloatValue("building_range_radius");
					// These row names use "_per_build", "_per_turn" and similar, while
					// "material_cost_use" has no "_per_". The key strings, not the property names,
					// must match the file.
					newBuilding.Material_cost_build = dt.GetIntValue("material_cost_per_build");
					newBuilding.Material_cost_turn = dt.GetIntValue("material_cost_per_turn");
					newBuilding.Material_cost_repair = dt.GetIntValue("material_cost_per_repair");
					newBuilding.Material_cost_use = dt.GetIntValue("material_cost_use");
					newBuilding.Material_extract_type1_turn = dt.GetIntValue("material_extract_type1_per_turn");
					newBuilding.Material_extract_type2_turn = dt.GetIntValue("material_extract_type2_per_turn");
					newBuilding.Material_extract_type3_turn = dt.GetIntValue("material_extract_type3_per_turn");
					newBuilding.Material_yield_turn = dt.GetIntValue("material_yield_per_turn");
					newBuilding.Material_yield_use = dt.GetIntValue("material_yield_per_use");
					newBuilding.Material_yield_sell = dt.GetFloatValue("material_yield_per_sell");
					newBuilding.Power_cost_build = dt.GetIntValue("power_cost_per_build");
					newBuilding.Power_cost_turn = dt.GetIntValue("power_cost_per_turn");
					newBuilding.Power_cost_use = dt.GetIntValue("power_cost_per_use");
					newBuilding.Power_cost_repair = dt.GetIntValue("power_cost_per_repair");
					newBuilding.Power_yield_turn = dt.GetIntValue("power_yield_per_turn");
					newBuilding.Power_yield_use = dt.GetIntValue("power_yield_per_use");
					newBuilding.Power_yield_sell = dt.GetFloatValue("power_yield_per_sell");
					newBuilding.Intel_yield_turn = dt.GetIntValue("intel_yield_per_turn");
					newBuilding.Intel_yield_use = dt.GetIntValue("intel_yield_per_use");
					newBuilding.Counterintel_yield_turn = dt.GetIntValue("counterintel_yield_per_turn");
					newBuilding.Counterintel_yield_use = dt.GetIntValue("counterintel_yield_per_use");
					newBuilding.Power_requirement = dt.GetIntValue("power_requirement");
					newBuilding.Power_connectors = dt.GetIntValue("power_connectors");
					newBuilding.Power_range_radius = dt.GetIntValue("power_range_radius");
					newBuilding.Power_multiplier = dt.GetIntValue("power_multiplier");
					newBuilding.Defence_modifier_railgun = dt.GetFloatValue("defence_modifier_railgun");
					newBuilding.Defence_modifier_laser = dt.GetFloatValue("defence_modifier_laser");
					newBuilding.Defence_modifier_missile = dt.GetFloatValue("defence_modifier_missile");
					newBuilding.Built_on_land = dt.GetBooleanValue("buildable_on_land");
					newBuilding.Built_on_water = dt.GetBooleanValue("buildable_on_water");
					newBuilding.Defence_interception_probability = dt.GetFloatValue("defence_intercept_probability");
					// Read from dts[0] rather than dt, so every building gets the first building
					// column's powergrid values, and values in any other column for these rows are
					// ignored. The loop body only runs when dts has an entry, so dts[0] always
					// exists here.
					newBuilding.Powergrid_connection_delay = dts[0].GetFloatValue("powergrid_connection_delay");
					newBuilding.Powergrid_min_line_size = dts[0].GetFloatValue("powergridline_min_size");
					newBuilding.Powergrid_max_line_size = dts[0].GetFloatValue("powergridline_max_size");
					newBuilding.Construction_turns = dt.GetIntValue("construction_turns");
					newBuilding.Ruins_turns = dt.GetIntValue("ruins_turns");
					newBuilding.Ruins_remove_cost_energy = dt.GetIntValue("ruins_remove_cost_energy");
					newBuilding.Ruins_remove_cost_material = dt.GetIntValue("ruins_remove_cost_material");
					newBuilding.Unique_buildings = dt.GetIntValue("unique_buildings");
					
					// Nodes are added in column order, so index 0 in the result is the leftmost
					// building column.
					nodes.Add (newBuilding);
				}
				
				return nodes;
			}
	}
}
