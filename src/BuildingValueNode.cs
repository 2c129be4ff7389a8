/*
 * Holds one building type's balancing values as plain settable properties. BuildingNodeBuilder
 * fills one node per column of a tab-separated table, and Copy gives a shallow duplicate.
 */
using System.Collections.Generic;
public class BuildingValueNode
	{
		public string name {get; set;}
		public string ID {get; set;}
		public int icon {get; set;}
		public string tooltip {get; set;}
		public int Hitpoints { get; set; }
		public int Condition { get; set; }
		public int Visibility { get; set; }
		public float Scale { get; set; }
		public float Building_size_radius { get; set; }
		public float Building_range_radius { get; set; }
		public int Material_cost_build { get; set; }
		public int Material_cost_turn { get; set; }
		public int Material_cost_repair { get; set; }
		public int Material_cost_use { get; set; }
		public int Material_extract_type1_turn { get; set; }
		public int Material_extract_type2_turn { get; set; }
		public int Material_extract_type3_turn { get; set; }
		public int Material_yield_turn { get; set; }
		public int Material_yield_use { get; set; }
		public float Material_yield_sell { get; set; }
		public int Power_cost_build { get; set; }
		public int Power_cost_turn { get; set; }
		public int Power_cost_use { get; set; }
		public int Power_cost_repair { get; set; }
		public int Power_yield_turn { get; set; }
		public int Power_yield_use { get; set; }
		public float Power_yield_sell { get; set; }
		public int Intel_yield_turn { get; set; }
		public int Intel_yield_use { get; set; }
		public int Counterintel_yield_turn { get; set; }
		public int Counterintel_yield_use { get; set; }
		public int Power_requirement { get; set; }
		public int Power_connectors { get; set; }
		public int Power_range_radius { get; set; }
		public int Power_multiplier { get; set; }
		public float Defence_modifier_railgun { get; set; }
		public float Defence_modifier_laser { get; set; }
		public float Defence_modifier_missile { get; set; }
		public bool Built_on_land { get; set; }
		public bool Built_on_water { get; set; }
		public int Unique_buildings { get; set; }
		/// <summary>
		/// These four lists hold other entries' ID strings. BuildingNodeBuilder replaces each of
		/// them with the collection it reads for that column.
		/// </summary>
		public List<string> techReqIDList { get; set; }
		public List<string> buildReqIDList { get; set; }
		public List<string> projectReqIDList { get; set; }
		/// <summary>
		/// The constructor leaves this one null, unlike the three lists above, so a node built
		/// without BuildingNodeBuilder has no upgrade list until one is assigned.
		/// </summary>
		public List<string> validUpgradesList { get; set; }
		
		//Globals
		public bool isEnabled;
		
		// Non-value data
		public float Defence_interception_probability { get; set; }
		/// <summary>
		/// BuildingNodeBuilder reads these three from the file's first data column, so every
		/// building loaded from one file shares the same values.
		/// </summary>
		public float Powergrid_connection_delay { get; set; }
		public float Powergrid_max_line_size { get; set; }
		public float Powergrid_min_line_size { get; set; }
		public int Construction_turns { get; set; }
		public int Ruins_turns { get; set; }
		public int Ruins_remove_cost_energy { get; set; }
		public int Ruins_remove_cost_material { get; set; }
		
	public BuildingValueNode ()
		{
			techReqIDList = new List<string>();
			buildReqIDList = new List<string>();
			projectReqIDList = new List<string>();
		}
		
		/// <summary>
		/// MemberwiseClone is shallow: the copy gets its own value fields but shares the same list
		/// instances, so adding an ID to a copy's list also changes the original's list.
		/// </summary>
		public BuildingValueNode Copy() {
			return (BuildingValueNode) this.MemberwiseClone();
		}
	
	}
