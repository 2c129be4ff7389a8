using UnityEngine;

/// <summary>
/// This is a class to build up nodes, mainly lists of nodes
/// </summary>
public class TownValueNode
{
    /// <summary>
    /// Every property keeps its default value until a builder sets it from a table row.
    /// </summary>
    public TownValueNode()
    {

    }

    /// <summary>
    /// Used to identify which table row this node came from.
    /// </summary>
    public string ID { get; set; }

    // Icon to be shown in the UI
    public int icon { get; set; }

    // Town hitpoints
    public int Hitpoints { get; set; }
    // Town's population
    public int Population { get; set; }
    // Town's max population
    public int Population_max { get; set; }
    // Town's condition. Determines how much production the town has at the max
    public int Condition { get; set; }

    // Indicates how visible the town is for the reward system
    public int Visibility { get; set; }

    // How large the amount of neighbouring hexes is around the town's central hex
    public int Building_size_radius { get; set; }
    // How close should the neighbour hexes be located around the town's central hex
    public int Building_range_radius { get; set; }
    //How much population loss town gets when building is built there

    public int Population_modifier { get; set; }

    // How much power the town needs to receive from the net
    public int Power_requirement { get; set; }

    // How many new power connectors the town provides to the net
    public int Power_connectors { get; set; }

    // How close town power connectors need to be located from the central hex of town. The radius should be the same as the town's building range, if all the same
    public int Power_range_radius { get; set; }
    // How much extra power has been produced by the town.
    public int Power_multiplier { get; set; }
}
