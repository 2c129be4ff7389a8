/*
 * Turns a tab-separated city table into CityValueNode objects. Each data column returned by
 * FileReader.ReadTable becomes one city, with properties looked up by the row names in the first
 * column. Columns keep their order, and a missing file yields an empty list.
 */
using System.Collections.Generic;
namespace Interplanetary {
public static class CityNodeBuilder
	{
			public static List<CityValueNode> ConstructCityNodeList(string filepath)
			{
				List<CityValueNode> nodes = new List<CityValueNode>();
				
				// Each DataTable maps a row name to that column's cell, matched
				// case-insensitively. No row of the file is treated as a header, so the "id" row
				// may sit anywhere in the first column.
				List<DataTable> dts = FileReader.ReadTable(filepath); // all data columns
				
				foreach (DataTable dt in dts)
				{
					CityValueNode newCity = new CityValueNode();
					newCity.ID = dt.GetStringValue("id");
					newCity.icon = dt.GetIntValue("icon");
					newCity.Hitpoints = dt.GetIntValue("hitpoints");
					newCity.Visibility = dt.GetIntValue("visibility");
					// The file row is "maximum_project_slots" while the property is
					// Project_slots_max, so this key string must be kept in line with the table.
					newCity.Project_slots_max = dt.GetIntValue("maximum_project_slots");
					newCity.Population = dt.GetIntValue("population");
					newCity.Population_max = dt.GetIntValue("population_max");
					newCity.Scale = dt.GetFloatValue("scale");
					// Read with GetIntValue rather than GetFloatValue, which the building loader
					// uses for the same rows, so a radius such as 2.5 in a city table is handled
					// as an integer read.
					newCity.Building_size_radius = dt.GetIntValue("building_size_radius");
					newCity.Building_range_radius = dt.GetIntValue("building_range_radius");
					newCity.Material_cost_build = dt.GetIntValue("material_cost_per_build");
					newCity.Material_cost_turn = dt.GetIntValue("material_cost_per_turn");
					newCity.Material_cost_repair = dt.GetIntValue("material_cost_per_repair");
					newCity.Material_cost_use = dt.GetIntValue("material_cost_use");
					newCity.Material_extract_type1_turn = dt.GetIntValue("material_extract_type1_per_turn");
					newCity.Material_extract_type2_turn = dt.GetIntValue("material_extract_type2_per_turn");
					newCity.Material_extract_type3_turn = dt.GetIntValue("material_extract_type3_per_turn");
					newCity.Material_yield_turn = dt.GetIntValue("material_yield_per_turn");
					newCity.Material_yield_use = dt.GetIntValue("material_yield_per_use");
					// The Energy properties come from the same "power_*" row names that
					// BuildingNodeBuilder uses for its Power properties.
					newCity.Energy_cost_build = dt.GetIntValue("power_cost_per_build");
					newCity.Energy_cost_turn = dt.GetIntValue("power_cost_per_turn");
					newCity.Energy_cost_use = dt.GetIntValue("power_cost_per_use");
					newCity.Energy_cost_repair = dt.GetIntValue("power_cost_per_repair");
					newCity.Energy_yield_turn = dt.GetIntValue("power_yield_per_turn");
					newCity.Energy_yield_use = dt.GetIntValue("power_yield_per_use");
					newCity.Power_requirement = dt.GetIntValue("power_requirement");
					newCity.Power_connectors = dt.GetIntValue("power_connectors");
					newCity.Power_range_radius = dt.GetIntValue("power_range_radius");
					newCity.Power_multiplier = dt.GetIntValue("power_multiplier");
					newCity.Production_yield_turn = dt.GetIntValue("production_yield_per_turn");
					newCity.Science_yield_turn = dt.GetIntValue("science_yield_per_turn");
					newCity.Morale_yield_turn = dt.GetIntValue("morale_yield_per_turn");
					newCity.Population_yield_turn = dt.GetIntValue("population_yield_per_turn");
					// Base values and modifiers are stored exactly as read; no scaling or
					// combining happens here.
					newCity.Base_production = dt.GetIntValue("base_production");
					newCity.Base_science = dt.GetIntValue("base_science");
					newCity.Base_morale = dt.GetIntValue("base_morale");
					newCity.Morale_target = dt.GetIntValue("morale_target");
					newCity.Morale_modifier = dt.GetIntValue("morale_modifier");
					newCity.Population_modifier = dt.GetIntValue("population_modifier");
					newCity.Production_modifier = dt.GetIntValue("production_modifier");
					newCity.Science_modifier = dt.GetIntValue("science_modifier");
					newCity.Distribute_power = dt.GetIntValue("distribute_power");
					newCity.Ruins_turns = dt.GetIntValue("ruins_turns");
					newCity.Ruins_remove_cost_energy = dt.GetIntValue("ruins_remove_cost_energy");
					newCity.Ruins_remove_cost_material = dt.GetIntValue("ruins_remove_cost_material");
					
					// One node per column, added in column order, so the leftmost city column
					// becomes index 0.
					nodes.Add (newCity);
				}
				
				return nodes;
			}
	}
}
