/// <summary>
/// Holds one city type's balancing values as settable string, integer and float properties, filled
/// one table column at a time by CityNodeBuilder; Copy returns a duplicate.
/// </summary>
public class CityValueNode
	{
		/// <summary>
		/// Read from the "id" row. Unlike BuildingValueNode there is no name or tooltip property.
		/// </summary>
		public string ID {get; set;}
		public int icon {get;set;}
		public int Hitpoints { get; set; }
		public int Population { get; set; }
		public int Population_max { get; set; }
		public int Visibility { get; set; }
		public int Project_slots_max { get; set; }
		public float Scale { get; set; }
		/// <summary>
		/// These radii are whole numbers, unlike the float radii on BuildingValueNode, and
		/// CityNodeBuilder reads them with GetIntValue.
		/// </summary>
		public int Building_size_radius { get; set; }
		public int Building_range_radius { get; set; }
		public int Material_cost_build { get; set; }
		public int Material_cost_turn { get; set; }
		public int Material_cost_repair { get; set; }
		public int Material_cost_use { get; set; }
		public int Material_extract_type1_turn { get; set; }
		public int Material_extract_type2_turn { get; set; }
		public int Material_extract_type3_turn { get; set; }
		public int Material_yield_turn { get; set; }
		public int Material_yield_use { get; set; }
		/// <summary>
		/// CityNodeBuilder fills these Energy properties from the table's "power_*" rows, so the
		/// file uses power names for them.
		/// </summary>
		public int Energy_cost_build { get; set; }
		public int Energy_cost_turn { get; set; }
		public int Energy_cost_use { get; set; }
		public int Energy_cost_repair { get; set; }
		public int Energy_yield_turn { get; set; }
		public int Energy_yield_use { get; set; }
		public int Power_requirement { get; set; }
		public int Power_connectors { get; set; }
		public int Power_range_radius { get; set; }
		public int Power_multiplier { get; set; }
		public int Production_yield_turn { get; set; }
		public int Science_yield_turn { get; set; }
		public int Morale_yield_turn { get; set; }
		public int Population_yield_turn { get; set; }
		public int Base_production { get; set; }
		public int Base_science { get; set; }
		public int Base_morale { get; set; }
		public int Morale_target { get; set; }
		public int Morale_modifier { get; set; }
		public int Population_modifier { get; set; }
		public int Production_modifier { get; set; }
		public int Science_modifier { get; set; }
		public int Distribute_power { get; set; }
		public int Ruins_turns { get; set; }
		public int Ruins_remove_cost_energy { get; set; }
		public int Ruins_remove_cost_material { get; set; }
		
	public CityValueNode ()
		{
		}
	
	/// <summary>
	/// MemberwiseClone copies every property, and all of them are value types or immutable strings,
	/// so changing the copy never alters the original.
	/// </summary>
	public CityValueNode Copy() {
		return (CityValueNode) this.MemberwiseClone();
	}
	}
