/*
 * Holds four integer start settings, which ReadPlayerStartValues reads by lowercase key from a
 * table file.
 */
using UnityEngine;

using Interplanetary;

public class PlayerStartValueNode
{
	public PlayerStartValueNode()
	{
		
	}
	public int Hotseat_players
	{
		get; set;
	}
	public int Start_material
	{
		get; set;
	}
	public int Start_city_amount
	{
		get; set;
	}
	public int Base_energy_per_turn
	{
		get; set;
	}
	
	/// <summary>
	/// Reads the player start values.
	/// </summary>
	public void ReadPlayerStartValues(string filepath)
	{
		// Call this before reading the properties; until then they hold 0.
		var dataTable = FileReader.GetFirstDataColumnOfTable(filepath);

		Hotseat_players = dataTable.GetIntValue("hotseat_players");
		Start_material = dataTable.GetIntValue("start_material");
		Start_city_amount = dataTable.GetIntValue("start_city_amount");
		Base_energy_per_turn = dataTable.GetIntValue("base_energy_per_turn");
	}
}
