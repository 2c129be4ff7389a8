/*
 * Passive record of one projectile type's settings, filled property by property by
 * ProjectileNodeBuilder. It has no methods and no copy helper, so the list copy made by
 * GameDataHandler holds the same node objects, and a change to one is seen by every holder.
 */
using System.Collections.Generic;

public class ProjectileValueNode
{
	public ProjectileValueNode()
	{

	}

	public string name
	{
		get; set;
	}
	public string id
	{
		get; set;
	}
	public int icon
	{
		get; set;
	}
	public float flight_duration
	{
		get; set;
	}
	public int Hitpoints
	{
		get; set;
	}
	public int Visibility
	{
		get; set;
	}
	public bool Targeting
	{
		get; set;
	}
	public bool Fallout
	{
		get; set;
	}
	public int Fallout_radius
	{
		get; set;
	}
	public float Duration
	{
		get; set;
	}
	public int Damage
	{
		get; set;
	}
	public int DamageToPopulation
	{
		get; set;
	}
	public int Radius
	{
		get; set;
	}
	public float Accuracy
	{
		get; set;
	}
	public float Mass
	{
		get; set;
	}
	public float Min_angle
	{
		get; set;
	}
	public float Max_angle
	{
		get; set;
	}
	public float Min_velocity
	{
		get; set;
	}
	public float Max_velocity
	{
		get; set;
	}
	public float Speed
	{
		get; set;
	}
	public string Parent_type
	{
		get; set;
	}
	public string Child_type
	{
		get; set;
	}
	public float Max_split_range
	{
		get; set;
	}
	public float Min_split_distance
	{
		get; set;
	}
	public float Max_split_distance
	{
		get; set;
	}
	public float Split_angle_factor
	{
		get; set;
	}
	public int Split_amount
	{
		get; set;
	}
	/// <summary>
	/// Filled from the seeking_range key despite the property's spelling.
	/// </summary>
	public float SeekingRage
	{
		get; set;
	}
	public float OrbitHeight
	{
		get; set;
	}
	/// <summary>
	/// Null until set; the builder fills it from the intercepting_defences key.
	/// </summary>
	public List<string> InterceptingDefenceTypes
	{
		get; set;
	}
	public int Projectile_amount
	{
		get; set;
	}
}
