/*
 * Turns a project data file into ProjectNode objects. FileReader.ReadTable splits the file into
 * data tables, and each table becomes one node whose properties are filled by key lookups, typed
 * by the getter called: string, int, float, boolean or string collection. Nodes come back in the
 * order the tables are enumerated. GameDataHandler.SetProjectValueList later stores shallow copies
 * of them, and its lookups search those copies by ID, with the first match winning.
 */
using System.Collections.Generic;
using Interplanetary;
namespace Interplanetary
{
	public static class ProjectNodeBuilder
	{
		public static List<ProjectNode> ConstructProjectNodeList(string filepath)
		{
			var nodeList = new List<ProjectNode>();
			// If ReadTable yields no tables, the loop does nothing and the empty list created
			// above is returned.
			var dataTables = FileReader.ReadTable(filepath);

			foreach (var dataTable in dataTables)
			{
				// Each table gets a fresh node, so no values carry over from one project to the
				// next; isEnabled is never set here and stays at its default false.
				var tempNode = new ProjectNode();
				// base info
				tempNode.name = dataTable.GetStringValue("name");
				// GameDataHandler.GetProjectValues compares this ID with ==, so it must match the
				// spelling callers pass; with a duplicate id, the later row is never found.
				tempNode.ID = dataTable.GetStringValue("id");
				tempNode.icon = dataTable.GetIntValue("icon");
				tempNode.Condition = dataTable.GetIntValue("condition");
				tempNode.Permanent = dataTable.GetBooleanValue("permanent");
				tempNode.Duration = dataTable.GetIntValue("duration");
				tempNode.Success_rate = dataTable.GetIntValue("success_rate");
				tempNode.Max_amount_at_once = dataTable.GetIntValue("max_amount_at_once");
				// File keys and property names differ in form: a key ending in _per_build fills
				// the matching _build property and _per_turn fills _turn. Adding a stat means
				// matching both spellings by hand.
				tempNode.Material_cost_build = dataTable.GetIntValue("material_cost_per_build");
				tempNode.Material_cost_turn = dataTable.GetIntValue("material_cost_per_turn");   //updated once per turn
				tempNode.Material_extract_type1_turn = dataTable.GetIntValue("material_extract_type1_per_turn");
				tempNode.Material_extract_type2_turn = dataTable.GetIntValue("material_extract_type2_per_turn");
				tempNode.Material_extract_type3_turn = dataTable.GetIntValue("material_extract_type3_per_turn");
				tempNode.Material_yield_turn = dataTable.GetIntValue("material_yield_per_turn");
				// Modifiers go through GetFloatValue into float properties, unlike the int costs
				// and yields around them.
				tempNode.Material_yield_modifier = dataTable.GetFloatValue("material_yield_modifier");

				tempNode.Energy_cost_build = dataTable.GetIntValue("energy_cost_per_build");
				tempNode.Energy_cost_turn = dataTable.GetIntValue("energy_cost_per_turn");
				tempNode.Energy_yield_build = dataTable.GetIntValue("energy_yield_per_build");
				tempNode.Energy_yield_turn = dataTable.GetIntValue("energy_yield_per_turn");
				tempNode.Energy_yield_modifier = dataTable.GetFloatValue("energy_yield_modifier");

				tempNode.Science_cost_build = dataTable.GetIntValue("science_cost_per_build");
				tempNode.Science_cost_turn = dataTable.GetIntValue("science_cost_per_turn");
				tempNode.Science_yield_build = dataTable.GetIntValue("science_yield_per_build");
				tempNode.Science_yield_turn = dataTable.GetIntValue("science_yield_per_turn");
				tempNode.Science_yield_modifier = dataTable.GetFloatValue("science_yield_modifier");
				// The glo_ prefix of the file key moves into the middle of the property name: for
				// example, glo_science_yield_per_build fills Science_glo_yield_build.
				tempNode.Science_glo_yield_build = dataTable.GetIntValue("glo_science_yield_per_build");
				tempNode.Science_glo_yield_turn = dataTable.GetIntValue("glo_science_yield_per_turn");
				tempNode.Science_glo_yield_modifier = dataTable.GetFloatValue("glo_science_yield_modifier");

				tempNode.Production_cost_build = dataTable.GetIntValue("production_cost_per_build");
				tempNode.Production_cost_turn = dataTable.GetIntValue("production_cost_per_turn");
				tempNode.Production_yield_build = dataTable.GetIntValue("production_yield_per_build");
				tempNode.Production_yield_turn = dataTable.GetIntValue("production_yield_per_turn");
				tempNode.Production_yield_modifier = dataTable.GetFloatValue("production_yield_modifier");
				tempNode.Production_glo_yield_build = dataTable.GetIntValue("glo_production_yield_per_build");
				tempNode.Production_glo_yield_turn = dataTable.GetIntValue("glo_production_yield_per_turn");
				tempNode.Production_glo_yield_modifier = dataTable.GetFloatValue("glo_production_yield_modifier");

				tempNode.Morale_cost_build = dataTable.GetIntValue("morale_cost_per_build");
				tempNode.Morale_cost_turn = dataTable.GetIntValue("morale_cost_per_turn");
				tempNode.Morale_yield_build = dataTable.GetIntValue("morale_yield_per_build");
				tempNode.Morale_yield_turn = dataTable.GetIntValue("morale_yield_per_turn");
				tempNode.Morale_yield_modifier = dataTable.GetFloatValue("morale_yield_modifier");
				tempNode.Morale_glo_yield_build = dataTable.GetIntValue("glo_morale_yield_per_build");
				tempNode.Morale_glo_yield_turn = dataTable.GetIntValue("glo_morale_yield_per_turn");
				tempNode.Morale_glo_yield_modifier = dataTable.GetFloatValue("glo_morale_yield_modifier");

				tempNode.Population_cost_build = dataTable.GetIntValue("population_cost_per_build");
				tempNode.Population_cost_turn = dataTable.GetIntValue("population_cost_per_turn");
				tempNode.Population_yield_build = dataTable.GetIntValue("population_yield_per_build");
				tempNode.Population_yield_turn = dataTable.GetIntValue("population_yield_per_turn");
				tempNode.Population_yield_modifier = dataTable.GetFloatValue("population_yield_modifier");
				tempNode.Population_glo_yield_build = dataTable.GetIntValue("glo_population_yield_per_build");
				tempNode.Population_glo_yield_turn = dataTable.GetIntValue("glo_population_yield_per_turn");
				tempNode.Population_glo_yield_modifier = dataTable.GetFloatValue("glo_population_yield_modifier");

				// Intelligence and counterintelligence have no glo_ group here, unlike science,
				// production, morale and population.
				tempNode.Intelligence_cost_build = dataTable.GetIntValue("intelligence_cost_per_build");
				tempNode.Intelligence_cost_turn = dataTable.GetIntValue("intelligence_cost_per_turn");
				tempNode.Intelligence_yield_build = dataTable.GetIntValue("intelligence_yield_per_build");
				tempNode.Intelligence_yield_turn = dataTable.GetIntValue("intelligence_yield_per_turn");
				tempNode.Intelligence_yield_modifier = dataTable.GetFloatValue("intelligence_yield_modifier");
      
				tempNode.Counterintelligence_cost_build = dataTable.GetIntValue("counterintelligence_cost_per_build");
				tempNode.Counterintelligence_cost_turn = dataTable.GetIntValue("counterintelligence_cost_per_turn");
				tempNode.Counterintelligence_yield_build = dataTable.GetIntValue("counterintelligence_yield_per_build");
				tempNode.Counterintelligence_yield_turn = dataTable.GetIntValue("counterintelligence_yield_per_turn");
				// The property is spelled Counterintelligence_yield_modifer while the key is
				// counterintelligence_yield_modifier; both spellings have to stay as they are for
				// this value to load.
				tempNode.Counterintelligence_yield_modifer = dataTable.GetFloatValue("counterintelligence_yield_modifier");

				// Requirement lists hold IDs of techs, buildings and other projects, not
				// references to those objects; CopyNode later shares these same list objects
				// between copies.
				tempNode.techReqIDList = dataTable.GetStringCollection("technology_requirements");
				tempNode.buildReqIDList = dataTable.GetStringCollection("building_requirements");
				tempNode.projectReqIDList = dataTable.GetStringCollection("project_requirements");
				nodeList.Add(tempNode);
			}
			return nodeList;
		}
	}
}
