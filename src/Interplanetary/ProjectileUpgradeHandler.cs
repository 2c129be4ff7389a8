/*
 * Defines a projectile upgrade handler with only an empty constructor.
 */
using UnityEngine;

namespace Interplanetary
{
	public class ProjectileUpgradeHandler
	{
		public ProjectileUpgradeHandler()
		{
		}
	}
}
