/*
 * Builds ProjectileValueNode objects from a projectile data file, one per data table returned by
 * FileReader.ReadTable, filling each property from a named key with the matching typed getter. The
 * list is returned in table order, and GameDataHandler.GetProjectileValues later finds a node by
 * comparing its lowercase id with the requested name.
 */
using System.Collections.Generic;
using Interplanetary;
namespace Interplanetary
{
	public static class ProjectileNodeBuilder
	{
		public static List<ProjectileValueNode> ConstructProjectileNodeList(string filepath)
		{
			var nodeList = new List<ProjectileValueNode>();
			var dataTables = FileReader.ReadTable(filepath);

			foreach(var dataTable in dataTables)
			{
				var temp = new ProjectileValueNode();
				temp.name = dataTable.GetStringValue("name");
				// Unlike project and tech nodes, the identifier here is the lowercase id property.
				temp.id = dataTable.GetStringValue("id");
				temp.icon = dataTable.GetIntValue("icon");

				// flight_duration and duration are separate keys, read into separate float
				// properties.
				temp.flight_duration = dataTable.GetFloatValue("flight_duration");
				temp.Parent_type = dataTable.GetStringValue("parent_type");
				temp.Child_type = dataTable.GetStringValue("child_type");
				temp.Hitpoints = dataTable.GetIntValue("hitpoints");
				temp.Visibility = dataTable.GetIntValue("visibility");
				temp.Targeting = dataTable.GetBooleanValue("targeting");
				temp.Fallout = dataTable.GetBooleanValue("fallout");
				temp.Fallout_radius = dataTable.GetIntValue("fallout_radius");
				temp.Duration = dataTable.GetFloatValue("duration");
				temp.Damage = dataTable.GetIntValue("damage");
				temp.DamageToPopulation = dataTable.GetIntValue("damage_to_population");
				temp.Radius = dataTable.GetIntValue("radius");
				temp.Accuracy = dataTable.GetFloatValue("accuracy");
				temp.Mass = dataTable.GetFloatValue("mass");
				temp.Min_angle = dataTable.GetFloatValue("min_angle");
				temp.Max_angle = dataTable.GetFloatValue("max_angle");
				temp.Min_velocity = dataTable.GetFloatValue("min_velocity");
				temp.Max_velocity = dataTable.GetFloatValue("max_velocity");
				temp.Speed = dataTable.GetFloatValue("speed");
				temp.Max_split_range = dataTable.GetFloatValue("max_split_range");
				temp.Min_split_distance = dataTable.GetFloatValue("min_split_distance");
				temp.Max_split_distance = dataTable.GetFloatValue("max_split_distance");
				temp.Split_angle_factor = dataTable.GetFloatValue("split_angle_factor");
				temp.Split_amount = dataTable.GetIntValue("split_amount");
				// The key seeking_range fills the property spelled SeekingRage, and
				// intercepting_defences fills InterceptingDefenceTypes, so a rename has to update
				// both sides.
				temp.SeekingRage = dataTable.GetFloatValue("seeking_range");
				temp.InterceptingDefenceTypes = dataTable.GetStringCollection("intercepting_defences");
				temp.OrbitHeight = dataTable.GetFloatValue("orbit_height");
				temp.Projectile_amount = dataTable.GetIntValue("projectile_amount");
				nodeList.Add(temp);
			}
			return nodeList;
		}
	}
}
