/*
 * Plain data holder for one project's costs, yields and requirements, filled by ProjectNodeBuilder
 * and otherwise only read or copied. Values are grouped per resource as build cost, per-turn cost,
 * build yield, per-turn yield and a float modifier, with glo_ variants for some resources.
 * CopyNode makes a shallow clone, so the value fields are independent in each copy while the three
 * requirement lists stay shared objects.
 */
using System.Collections.Generic;

public class ProjectNode
{
	public ProjectNode()
	{
		
	}
	public string name
	{
		get; set;
	}
	/// <summary>
	/// GameDataHandler.GetProjectValues matches this with ==, and it returns the first node with an
	/// equal ID.
	/// </summary>
	public string ID
	{
		get; set;
	}
	public int icon
	{
		get; set;
	}
	/// <summary>
	/// This is a public field rather than a property, and the builder never sets it. It therefore
	/// starts false on every loaded node, and a copy made by CopyNode carries whatever value it had
	/// at that moment.
	/// </summary>
	public bool isEnabled;
	
	#region projectnode-values
	public int Condition
	{
		get; set;
	}

	public bool Permanent
	{
		get; set;
	}

	public int Duration
	{
		get; set;
	}

	public int Success_rate
	{
		get; set;
	}

	public int Max_amount_at_once
	{
		get; set;
	}

	public int Material_cost_build
	{
		get; set;
	}

	public int Material_cost_turn
	{
		get; set;
	}

	public int Material_extract_type1_turn
	{
		get; set;
	}

	public int Material_extract_type2_turn
	{
		get; set;
	}

	public int Material_extract_type3_turn
	{
		get; set;
	}

	public int Material_yield_turn
	{
		get; set;
	}

	public float Material_yield_modifier
	{
		get; set;
	}

	public int Energy_cost_build
	{
		get; set;
	}

	public int Energy_cost_turn
	{
		get; set;
	}

	public int Energy_yield_build
	{
		get; set;
	}

	public int Energy_yield_turn
	{
		get; set;
	}

	public float Energy_yield_modifier
	{
		get; set;
	}

	public int Science_cost_build
	{
		get; set;
	}

	public int Science_cost_turn
	{
		get; set;
	}

	public int Science_yield_build
	{
		get; set;
	}

	public int Science_yield_turn
	{
		get; set;
	}

	public float Science_yield_modifier
	{
		get; set;
	}
	public int Science_glo_yield_build
	{
		get; set;
	}

	public int Science_glo_yield_turn
	{
		get; set;
	}

	public float Science_glo_yield_modifier
	{
		get; set;
	}

	public int Production_cost_build
	{
		get; set;
	}

	public int Production_cost_turn
	{
		get; set;
	}

	public int Production_yield_build
	{
		get; set;
	}

	public int Production_yield_turn
	{
		get; set;
	}

	public float Production_yield_modifier
	{
		get; set;
	}
	public int Production_glo_yield_build
	{
		get; set;
	}

	public int Production_glo_yield_turn
	{
		get; set;
	}

	public float Production_glo_yield_modifier
	{
		get; set;
	}

	public int Morale_cost_build
	{
		get; set;
	}

	public int Morale_cost_turn
	{
		get; set;
	}

	public int Morale_yield_build
	{
		get; set;
	}

	public int Morale_yield_turn
	{
		get; set;
	}

	public float Morale_yield_modifier
	{
		get; set;
	}
	public int Morale_glo_yield_build
	{
		get; set;
	}

	public int Morale_glo_yield_turn
	{
		get; set;
	}

	public float Morale_glo_yield_modifier
	{
		get; set;
	}

	public int Population_cost_build
	{
		get; set;
	}

	public int Population_cost_turn
	{
		get; set;
	}

	public int Population_yield_build
	{
		get; set;
	}

	public int Population_yield_turn
	{
		get; set;
	}

	public float Population_yield_modifier
	{
		get; set;
	}
	public int Population_glo_yield_build
	{
		get; set;
	}

	public int Population_glo_yield_turn
	{
		get; set;
	}

	public float Population_glo_yield_modifier
	{
		get; set;
	}

	public int Intelligence_cost_build
	{
		get; set;
	}

	public int Intelligence_cost_turn
	{
		get; set;
	}

	public int Intelligence_yield_build
	{
		get; set;
	}

	public int Intelligence_yield_turn
	{
		get; set;
	}

	public float Intelligence_yield_modifier
	{
		get; set;
	}

	public int Counterintelligence_cost_build
	{
		get; set;
	}

	public int Counterintelligence_cost_turn
	{
		get; set;
	}

	public int Counterintelligence_yield_build
	{
		get; set;
	}

	public int Counterintelligence_yield_turn
	{
		get; set;
	}

	public float Counterintelligence_yield_modifer
	{
		get; set;
	}
	
	#endregion
	#region technodeList
	/// <summary>
	/// Holds IDs, not nodes; it is null until assigned, for example by ProjectNodeBuilder from
	/// technology_requirements.
	/// </summary>
	public List<string> techReqIDList
	{
		get; set;
	}
	#endregion
	#region buildingNodeList
	public List<string> buildReqIDList
	{
		get; set;
	}
	#endregion
	#region projectNodeList
	public List<string> projectReqIDList
	{
		get; set;
	}
	#endregion

	public ProjectNode CopyNode()
	{
		// MemberwiseClone copies every field one level deep. Changing a copy's isEnabled or
		// Duration leaves the original alone, but adding to the copy's techReqIDList also changes
		// the original's list.
		return (ProjectNode)this.MemberwiseClone();
	}
}
