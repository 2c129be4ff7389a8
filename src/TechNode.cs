/*
 * Carries one technology's static data plus its mutable research progress in tech_research_left,
 * which ResearchNode lowers and IsResearched checks. GameDataHandler keeps shallow copies made by
 * CopyNode. It also walks parentIDList and techReqIDList to place prerequisites before the tech
 * itself.
 */
using System.Collections.Generic;

//------------------TECH NODE--------------------
public class TechNode
{
	public TechNode()
	{
		
	}
	//Generic
	public string name
	{
		get; set;
	}
	public string ID
	{
		get; set;
	}
	public string tooltip
	{
		get; set;
	}
	public int icon
	{
		get; set;
	}
	public int tech_points
	{
		get; set;
	}
	public int tech_research_left
	{
		get; set;
	}
	public int tech_position
	{
		get; set;
	}
	//Tech global modifiers
	public float pop_global_mod
	{
		get; set;
	}
	public float pop_growth_global_mod
	{
		get; set;
	}
	public int pop_global_yield
	{
		get; set;
	}
	public float science_global_mod
	{
		get; set;
	}
	public int science_global_yield
	{
		get; set;
	}
	public float int_global_mod
	{
		get; set;
	}
	public int int_global_yield
	{
		get; set;
	}
	public float counterint_global_mod
	{
		get; set;
	}
	public int counterint_global_yield
	{
		get; set;
	}
	public float production_global_modifier
	{
		get; set;
	}
	public int production_global_yield
	{
		get; set;
	}
	public float material_global_modifier
	{
		get; set;
	}
	public float material_cost_modifier
	{
		get; set;
	}
	public int material_yield
	{
		get; set;
	}
	public float energy_global_modifier
	{
		get; set;
	}
	public float energy_cost_modifier
	{
		get; set;
	}
	public int energy_yield
	{
		get; set;
	}
	public float morale_global_modifier
	{
		get; set;
	}
	public int morale_global_yield
	{
		get; set;
	}
	//Unlock tech list
	//Enable techs
	public List<string> techReqIDList
	{
		get; set;
	}
	//Enable projects
	public List<string> projectReqIDList
	{
		get; set;
	}
	//Enable Buildings
    public List<string> buildingReqIDList
	{
		get; set;
	}
	//Enable upgrades
	public List<string> upgradeReqIDList
	{
		get; set;
	}
	//Parents
	public List<string> parentIDList
	{
		get; set;
	}
	//Boosts
	public Dictionary<string, float> techBoostsLists
	{
		get; set;
	}
	public int tier
	{
		get; set;
	}
	public bool ResearchNode(int _amountToResearch)
	{
		// Example: with 5 left, researching 3 leaves 2 and returns false; researching 3 more gives
		// -1, which is clamped to 0, and returns true. A negative amount raises the remainder.
		tech_research_left = tech_research_left - _amountToResearch;
		if(tech_research_left <= 0)
		{
			tech_research_left = 0;
			return true;
		}
		return false;
	}
	public bool IsResearched()
	{
		// A node loaded with 0 or less remaining counts as researched from the start.
		if(tech_research_left <= 0)
		{
			return true;
		}
		return false;
	}
	public TechNode CopyNode()
	{
		// The copy is shallow: it tracks its own tech_research_left, but its ID lists and
		// techBoostsLists dictionary are the same objects as the original's.
		return (TechNode)this.MemberwiseClone();
	}
}
