/*
 * Builds the text a codex entry shows: localised short and long descriptions and, for building
 * entries, a multi-line stat sheet made from the current player's building and projectile data.
 * CodexController calls BuildCodexInformation on each entry at start, and that method dispatches
 * on Type. Only Building entries are filled, through buildingInformation. That method looks up the
 * building by buildingType, reads its numbers, and writes Identifier, CodexEntryName, CodexShort,
 * CodexLong and CodexInformation. CodexUI reads these for display, and CodexController matches on
 * Identifier. The game, GUI and localisation managers must already exist when the build runs,
 * because every one of them is dereferenced.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System;
using Interplanetary;

/// <summary>
/// The public fields are set per entry in the inspector. The properties with private setters are
/// written only by buildingInformation, so they stay unset for entries of any other Type.
/// </summary>
public class CodexEntry : MonoBehaviour 
{
	#region PRIVATE_VARIABLES

	///PUBLIC VARIABLES
	public CodexType Type;
	// Name of the codex
	public string CodexEntryName;
	// Texture Icon in UI
	public UITexture CodexIcon;
	// Texture in Codex Window
	public Texture CodexTexture;
	// Short information dictionary key
	public string CodexFlavorShortDictionaryKey;
	// Long information dictionary key
	public string CodexFlavorLongDictionaryKey;

	/// <summary>
	/// Created on the first build and emptied on every build, so repeated builds never carry old
	/// contents forward.
	/// </summary>
	private List<string> m_codexInformation;
	/// <summary>
	/// Picks both the building record to look up (through GetFileID) and which type-specific block
	/// of stats is appended. A value outside the if-chain below adds no block at all.
	/// </summary>
	public BuildingType buildingType = BuildingType.UNDER_CONSTRUCTION;
	#endregion

	#region PROPERTIES

	/// <summary>
	/// For building entries this holds the ID of the building record.
	/// CodexController.GetCodexBuildingFromList compares it against the requested identifier.
	/// </summary>
	public string Identifier { get; private set; }
	// Information bits
	public string CodexInformation { get; private set; }
	// short short description
	public string CodexShort { get; private set; }
	// short description
	public string CodexLong { get; private set; }

	#endregion

	/// <summary>
	/// Build the information
	/// </summary>
	public void BuildCodexInformation()
	{
		// Lazy creation keeps repeated calls from CodexController's Start working on the same list
		// instance.
		if (m_codexInformation == null)
			m_codexInformation = new List<string>();

		m_codexInformation.Clear();
		
		// Only CodexType.Building has a case, so every other type returns here without touching
		// any property.
		switch(Type)
		{

		case CodexType.Building:
			buildingInformation();
			break;

		}
		
	}

	/// <summary>
	/// For buildings.
	/// </summary>
	private void buildingInformation()
	{
		// Both descriptions are fetched by dictionary key and then broken into lines at each '@'
		// by splitString.
		CodexLong = splitString(GameManager.GetCurrentGameManager.GetCurrentLocalisationManager().GetString(CodexFlavorLongDictionaryKey));
		CodexShort = splitString(GameManager.GetCurrentGameManager.GetCurrentLocalisationManager().GetString(CodexFlavorShortDictionaryKey));

		// Building and projectile numbers come from the current player's data handler. Technology
		// names further down come from GameManager's CurrentGameDataHandler, which is a separate
		// source.
		GameDataHandler gdh = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler();

		// Get the buiding node from the tech tree
		List<BuildingValueNode> buildings = gdh.GetBuildingList();
		// This is the node found in the building list. It supplies the tech requirement IDs, while
		// current_building supplies the numeric stats.
		BuildingValueNode current_buildingTreeNode = null;
		// A linear search that stops at the first node whose ID equals the file ID of
		// buildingType; any later duplicates are ignored.
		for (int i = 0; i < buildings.Count; i++)
		{
			string testbuilding = (buildingType.GetFileID());
			if (buildings[i].ID.Equals(testbuilding))
			{
				current_buildingTreeNode = buildings[i];
				break;
			}
		}

		// Get the buiding node from the building manager
		BuildingValueNode current_building = gdh.GetBuildingValues(current_buildingTreeNode.ID);

		Identifier = current_building.ID;
		string building_name = current_building.name;
		
		int hitpoints = current_building.Hitpoints;
		int visibility = current_building.Visibility;
		int buildCost_power = current_building.Power_cost_build;
		int buildCost_Power_yt = current_building.Power_yield_turn;
		int buildCost_material = current_building.Material_cost_build;
		int buildCost_material_yt = current_building.Material_yield_turn;
		int buildCost_intel_yt = current_building.Intel_yield_turn;
		int buildCost_counter_yt = current_building.Counterintel_yield_turn;
		int buildCost_power_connectors = current_building.Power_connectors;
		int buildCost_power_conn_range = current_building.Power_range_radius;
		int repair_cost_power = current_building.Power_cost_repair;
		int repair_cost_material = current_building.Material_cost_repair;
		// The sell refund is the build material cost scaled by the sell yield and truncated by the
		// int cast. With a fractional yield, 75 material at 0.5 gives 37.5, which becomes 37.
		int sell_refund = (int)(buildCost_material* current_building.Material_yield_sell);

		List<string> techreq = current_buildingTreeNode.techReqIDList;
		StringBuilder techReq = new StringBuilder();

		// Tech names are joined with ", " between them and none after the last one, so
		// ["a","b","c"] becomes "A, B, C" and a single requirement is just its name. An empty list
		// shows "-".
		if (techreq.Count > 0)
		{
			for (int i = 0; i < techreq.Count; i++)
			{
				// Each requirement ID is turned into its display name through the game manager's
				// tech lookup.
				string current_techname = GameManager.GetCurrentGameManager.CurrentGameDataHandler.GetTechNodeById(techreq[i]).name;
				if (techreq.Count == 1)
				{
					techReq.Append(current_techname);
				}
				else if (i < techreq.Count - 1)
				{
					techReq.Append(current_techname + ", ");
				}
				else
				{
					techReq.Append(current_techname);
				}
			}
		}
		else
		{
			techReq.Append("-");
		}

		// --> Build the information string <--
		CodexEntryName = building_name;
		LocalisationManager lm = GameManager.GetCurrentGameManager.GetCurrentLocalisationManager();
		// Dev short codes:
		string colon = ": ";
		// The per_turn and per_piece suffixes start with a space, so "5" plus per_turn reads as
		// the number, a space and the localised word.
		string new_line = "\n";
		string percent = " %";
		string per_turn = " " + lm.GetString(Localisation.Text.ui_general_per_turn);
		string per_piece = " " + lm.GetString(Localisation.Text.ui_general_per_piece);
		// Dev short codes:
		string hp = lm.GetString(Localisation.Text.ui_general_hp) + colon + hitpoints;
		string spot = lm.GetString(Localisation.Text.ui_general_stealth_rating) + colon + visibility;
		string build_e = lm.GetString(Localisation.Text.ui_general_build_e_cost) + colon + buildCost_power;
		string build_m = lm.GetString(Localisation.Text.ui_general_build_m_cost) + colon + buildCost_material;
		string repair_e = lm.GetString(Localisation.Text.ui_general_repair_e_cost) + colon + repair_cost_power;
		string repair_m = lm.GetString(Localisation.Text.ui_general_repair_m_cost) + colon + repair_cost_material;
		string sell_m = lm.GetString(Localisation.Text.ui_general_sell_m_refund) + colon + sell_refund;
		string con_no = lm.GetString(Localisation.Text.ui_general_power_connectors) + colon + buildCost_power_connectors;
		string con_ra = lm.GetString(Localisation.Text.ui_general_power_connector_range) + colon + buildCost_power_conn_range;
		string tech_r = lm.GetString(Localisation.Text.ui_general_tech_requirement) + colon + techReq.ToString();
		
		// The sheet is laid out as HP and stealth, a blank line, the type-specific lines, a blank
		// line, connectors, range and tech requirement, a blank line, then costs. It ends with the
		// sell refund and no trailing newline. CodexUI counts the '\n' splits of this text to size
		// the background behind the list, so adding or removing lines changes that height.
		StringBuilder st = new StringBuilder();
		st.Append(hp + new_line);
		st.Append(spot + new_line);
		st.Append(new_line);

		// Each building type appends its own lines. The branches are exclusive, so only the first
		// match adds anything.
		if (buildingType.Equals(BuildingType.POWER_PLANT_NUCLEAR))
		{
			// Power_yield_turn
			int power_yt = buildCost_Power_yt;
			// Material_cost_turn
			int cost_m_t = current_building.Material_cost_turn;
			
			string cod_power_yt = lm.GetString(Localisation.Text.ui_general_energy_production) + colon + power_yt + per_turn;
			string cod_cost_m_t = lm.GetString(Localisation.Text.ui_general_material_consumption) + colon + cost_m_t + per_turn;
			
			st.Append(cod_power_yt + new_line);
			st.Append(cod_cost_m_t + new_line);
		}
		else if (buildingType.Equals(BuildingType.POWER_PLANT_SOLAR))
		{
			int power_yt = buildCost_Power_yt;
			
			string cod_power_yt = lm.GetString(Localisation.Text.ui_general_energy_production) + colon + power_yt + per_turn;
			
			st.Append(cod_power_yt + new_line);
		}
		else if (buildingType.Equals(BuildingType.MINE_LAND))
		{
			int mat_yt = buildCost_material_yt;
			// The mine shows its material output together with the raw material it extracts each
			// turn.
			int matrawusy = current_building.Material_extract_type1_turn;
			
			string cod_mat_yt = lm.GetString(Localisation.Text.ui_general_material_production) + colon + mat_yt + per_turn;
			string cod_mat_raw_t = lm.GetString(Localisation.Text.ui_general_material_raw_comsuption) + colon + matrawusy + per_turn;
			
			st.Append(cod_mat_yt + new_line);
			st.Append(cod_mat_raw_t + new_line);
		}
		else if (buildingType.Equals(BuildingType.INTELLIGENCE))
		{
			int intel_yt = buildCost_intel_yt;
			// The intelligence and counter-intelligence branches share the same per-turn power
			// cost line and differ only in the generation value.
			int cost_power_t = current_building.Power_cost_turn;
			
			string cod_intel_gen = lm.GetString(Localisation.Text.ui_general_intelligence_generation) + colon + intel_yt + per_turn;
			string cod_power_t = lm.GetString(Localisation.Text.ui_general_energy_consumption) + colon + cost_power_t + per_turn;
			
			st.Append(cod_intel_gen + new_line);
			st.Append(cod_power_t + new_line);
		}
		else if (buildingType.Equals(BuildingType.COUNTER_INTELLIGENCE))
		{
			int counter_yt = buildCost_counter_yt;
			int cost_power_t = current_building.Power_cost_turn;
			
			string cod_counter_gen = lm.GetString(Localisation.Text.ui_general_counterintel_generation) + colon + counter_yt + per_turn;
			string cod_power_t = lm.GetString(Localisation.Text.ui_general_energy_consumption) + colon + cost_power_t + per_turn;
			
			st.Append(cod_counter_gen + new_line);
			st.Append(cod_power_t + new_line);
		}
		else if (buildingType.Equals(BuildingType.DEFENCE_FORCE_FIELD))
		{
			int cost_fire = current_building.Power_cost_use;
			// The interception probability is truncated to a whole number before " %" is appended,
			// so 62.9 shows as "62 %".
			int hit_chance = (int)current_building.Defence_interception_probability;
			
			string cod_cost_fire = lm.GetString(Localisation.Text.ui_general_activation_cost) + colon + cost_fire;
			string cod_hit_chance = lm.GetString(Localisation.Text.ui_general_success_rate) + colon + hit_chance + percent;
			// The list of defended-against weapons is a fixed English string, not a localised one.
			string cod_defense = lm.GetString(Localisation.Text.ui_general_defends_against) + colon + "Laser, Railgun";
			
			st.Append(cod_cost_fire + new_line);
			st.Append(cod_hit_chance + new_line);
			st.Append(cod_defense + new_line);
		}
		else if (buildingType.Equals(BuildingType.DEFENCE_KINETIC))
		{
			int cost_fire = current_building.Power_cost_use;
			int hit_chance = (int)current_building.Defence_interception_probability;
			
			string cod_cost_fire = lm.GetString(Localisation.Text.ui_general_activation_cost) + colon + cost_fire;
			string cod_hit_chance = lm.GetString(Localisation.Text.ui_general_success_rate) + colon + hit_chance + percent;
			string cod_defense = lm.GetString(Localisation.Text.ui_general_defends_against) + colon + "Missile, Railgun";
			
			st.Append(cod_cost_fire + new_line);
			st.Append(cod_hit_chance + new_line);
			st.Append(cod_defense + new_line);
		}
		else if (buildingType.Equals(BuildingType.WEAPON_RAILGUN))
		{
			// Weapon branches read projectile stats by a fixed projectile ID, while the firing
			// cost still comes from the building record.
			ProjectileValueNode projectile = gdh.GetProjectileValues("projectile_railgun");

			int cost_fire = current_building.Power_cost_use;
			int damage_to_b = projectile.Damage;
			int damage_to_p = projectile.DamageToPopulation;
			int radi = projectile.Radius;
			int hplus = projectile.Split_amount;
			string targets = "Kinetic Defense, Shield Defense";

			string cod_cost_fire = lm.GetString(Localisation.Text.ui_general_firing_energy_cost) + colon + cost_fire;
			// Railgun and super railgun damage lines end with per_piece. The laser, missile and
			// super laser damage lines have no suffix.
			string cod_aoe_d_b = lm.GetString(Localisation.Text.ui_general_damage) + " (" + lm.GetString(Localisation.Text.ui_general_buildings) + ")" + colon + damage_to_b + per_piece;
			string cod_aoe_d_p = lm.GetString(Localisation.Text.ui_general_damage) + " (" + lm.GetString(Localisation.Text.ui_general_population) + ")" + colon + damage_to_p + per_piece;
			string cod_aoe_radi = lm.GetString(Localisation.Text.ui_general_area_of_effect) + colon + radi;
			// Split_amount is shown as the fragment count.
			string cod_hplus = lm.GetString(Localisation.Text.ui_general_fragment_amount) + colon + hplus;
			string cod_target = lm.GetString(Localisation.Text.ui_general_intercepted_by) + colon + targets;

			st.Append(cod_cost_fire + new_line);
			st.Append(cod_aoe_d_b + new_line);
			st.Append(cod_aoe_d_p + new_line);
			st.Append(cod_aoe_radi + new_line);
			st.Append(cod_hplus + new_line);
			st.Append(cod_target + new_line);
		}
		else if (buildingType.Equals(BuildingType.WEAPON_LASER))
		{
			ProjectileValueNode projectile = gdh.GetProjectileValues("projectile_laser");

			int cost_fire = current_building.Power_cost_use;
			int damage_to_b = projectile.Damage;
			int damage_to_p = projectile.DamageToPopulation;
			int radi = projectile.Radius;
			string targets = "Shield Defense";

			string cod_cost_fire = lm.GetString(Localisation.Text.ui_general_firing_energy_cost) + colon + cost_fire;
			string cod_aoe_d_b = lm.GetString(Localisation.Text.ui_general_damage) + " (" + lm.GetString(Localisation.Text.ui_general_buildings) + ")" + colon + damage_to_b;
			string cod_aoe_d_p = lm.GetString(Localisation.Text.ui_general_damage) + " (" + lm.GetString(Localisation.Text.ui_general_population) + ")" + colon + damage_to_p;
			string cod_aoe_radi = lm.GetString(Localisation.Text.ui_general_area_of_effect) + colon + radi;
			string cod_target = lm.GetString(Localisation.Text.ui_general_intercepted_by) + colon + targets;
			;
			st.Append(cod_cost_fire + new_line);
			st.Append(cod_aoe_d_b + new_line);
			st.Append(cod_aoe_d_p + new_line);
			st.Append(cod_aoe_radi + new_line);
			st.Append(cod_target + new_line);
		}
		else if (buildingType.Equals(BuildingType.WEAPON_MISSILE))
		{
			ProjectileValueNode projectile = gdh.GetProjectileValues("projectile_missile");
			
			int cost_fire = current_building.Power_cost_use;
			int damage_to_b = projectile.Damage;
			int damage_to_p = projectile.DamageToPopulation;
			int radi = projectile.Radius;
			// The seeking value is truncated to an int for display as lock-on range.
			int lockon = (int)projectile.SeekingRage;
			string targets = "Kinetic Defense";
			
			string cod_cost_fire = lm.GetString(Localisation.Text.ui_general_firing_energy_cost) + colon + cost_fire;
			string cod_aoe_d_b = lm.GetString(Localisation.Text.ui_general_damage) + " (" + lm.GetString(Localisation.Text.ui_general_buildings) + ")" + colon + damage_to_b;
			string cod_aoe_d_p = lm.GetString(Localisation.Text.ui_general_damage) + " (" + lm.GetString(Localisation.Text.ui_general_population) + ")" + colon + damage_to_p;
			string cod_aoe_radi = lm.GetString(Localisation.Text.ui_general_area_of_effect) + colon + radi;
			string cod_lockon = lm.GetString(Localisation.Text.ui_general_lock_on_range) + colon + lockon;
			string cod_target = lm.GetString(Localisation.Text.ui_general_intercepted_by) + colon + targets;

			st.Append(cod_cost_fire + new_line);
			st.Append(cod_aoe_d_b + new_line);
			st.Append(cod_aoe_d_p + new_line);
			st.Append(cod_aoe_radi + new_line);
			st.Append(cod_lockon + new_line);
			st.Append(cod_target + new_line);
		}
		else if (buildingType.Equals(BuildingType.WEAPON_SUPER_RAILGUN))
		{
			ProjectileValueNode projectile = gdh.GetProjectileValues("projectile_asteroid");

			int cost_fire = current_building.Power_cost_use;
			int damage_to_b = projectile.Damage;
			int damage_to_p = projectile.DamageToPopulation;
			int radi = projectile.Radius;
			// For the super railgun, Projectile_amount is shown as the asteroid count.
			int totalasteroids = projectile.Projectile_amount;

			string targets = "-";

			string cod_cost_fire = lm.GetString(Localisation.Text.ui_general_firing_energy_cost) + colon + cost_fire;
			string cod_aoe_d_b = lm.GetString(Localisation.Text.ui_general_damage) + " (" + lm.GetString(Localisation.Text.ui_general_buildings) + ")" + colon + damage_to_b + per_piece;
			string cod_aoe_d_p = lm.GetString(Localisation.Text.ui_general_damage) + " (" + lm.GetString(Localisation.Text.ui_general_population) + ")" + colon + damage_to_p + per_piece;
			string cod_aoe_radi = lm.GetString(Localisation.Text.ui_general_area_of_effect) + colon + radi;
			// Under this variable name the asteroid amount line is built; the "intercepted by"
			// line follows in cod_targets.
			string cod_target = lm.GetString(Localisation.Text.ui_general_asteroid_amount) + colon + totalasteroids;
			string cod_targets = lm.GetString(Localisation.Text.ui_general_intercepted_by) + colon + targets;

			st.Append(cod_cost_fire + new_line);
			st.Append(cod_aoe_d_b + new_line);
			st.Append(cod_aoe_d_p + new_line);
			st.Append(cod_aoe_radi + new_line);
			st.Append(cod_target + new_line);
			st.Append(cod_targets + new_line);
		}
		else if (buildingType.Equals(BuildingType.WEAPON_SUPER_LASER))
		{
			ProjectileValueNode projectile = gdh.GetProjectileValues("projectile_solaser");

			int cost_fire = current_building.Power_cost_use;
			int damage_to_b = projectile.Damage;
			int damage_to_p = projectile.DamageToPopulation;
			int radi = projectile.Radius;
			string targets = "-";

			string cod_cost_fire = lm.GetString(Localisation.Text.ui_general_firing_energy_cost) + colon + cost_fire;
			string cod_aoe_d_b = lm.GetString(Localisation.Text.ui_general_damage) + " (" + lm.GetString(Localisation.Text.ui_general_buildings) + ")" + colon + damage_to_b;
			string cod_aoe_d_p = lm.GetString(Localisation.Text.ui_general_damage) + " (" + lm.GetString(Localisation.Text.ui_general_population) + ")" + colon + damage_to_p;
			string cod_aoe_radi = lm.GetString(Localisation.Text.ui_general_area_of_effect) + colon + radi;
			string cod_targets = lm.GetString(Localisation.Text.ui_general_intercepted_by) + colon + targets;

			st.Append(cod_cost_fire + new_line);
			st.Append(cod_aoe_d_b + new_line);
			st.Append(cod_aoe_d_p + new_line);
			st.Append(cod_aoe_radi + new_line);
			st.Append(cod_targets + new_line);
		}
		
		// These shared lines follow whatever type block was appended, or follow the blank line
		// directly when no block matched.
		st.Append(new_line);
		st.Append(con_no + new_line);
		st.Append(con_ra + new_line);

		if (tech_r != string.Empty)
		{
			st.Append(tech_r + new_line);
		}
		st.Append(new_line);
		st.Append(build_e + new_line);
		st.Append(build_m + new_line);
		st.Append(repair_e + new_line);
		st.Append(repair_m + new_line);
		st.Append(sell_m); 
	
		// The whole sheet replaces the previous value on each rebuild.
		CodexInformation = st.ToString();
	}

	/// <summary>
	/// Splits the long string to preperly readable one.
	/// </summary>
	/// <returns>
	/// The long string.
	/// </returns>
	private string splitString(string stringToSplit)
	{
		// The empty and null cases both yield an empty string without splitting.
		StringBuilder tempLong = new StringBuilder();

		if (string.IsNullOrEmpty(stringToSplit))
		{
			tempLong.Append(string.Empty);
		}
		else
		{
			// Every piece, including the last, gets a newline, so "A@B" becomes "A\nB\n" and text
			// with no '@' gains one trailing newline.
			string[] splitWords = System.Text.RegularExpressions.Regex.Split(stringToSplit, @"@", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			for (int i = 0; i < splitWords.Length; i++)
			{
				tempLong.Append(splitWords[i]);
				tempLong.Append("\n");
			}
		}
		return tempLong.ToString();
	}

	/// <summary>
	/// Only Building is acted on by BuildCodexInformation and matched by CodexController.
	/// </summary>
	public enum CodexType
	{
		Building,
		City,
		Projectile,
		Technology,
		Project,
		Upgrade,
		Planet
	}
}
