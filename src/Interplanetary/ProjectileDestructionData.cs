using UnityEngine;

namespace Interplanetary {

	/// <summary>
	/// Where and how a projectile ends, and the planet it hit, if any.
	/// </summary>
	public class ProjectileDestructionData {

		/// <summary>
		/// A projectile that hit no planet.
		/// </summary>
		public ProjectileDestructionData( Vector3 destructionPosition, Identifier projectileId, ExplosionType explosion )
			: this( destructionPosition, projectileId, explosion, new Identifier( NetworkingConstants.EMPTY_IDENTIFIER ) ) {
		}

		public ProjectileDestructionData( Vector3 destructionPosition, Identifier projectileId, ExplosionType explosion, Identifier collidedPlanetId ) {

			DestructionPosition = destructionPosition;
			ProjectileID = projectileId;
			Explosion = explosion;
			CollidedPlanetID = collidedPlanetId;
		}

		public Vector3 DestructionPosition { get; private set; }

		public Identifier ProjectileID { get; private set; }

		public ExplosionType Explosion { get; private set; }

		public Identifier CollidedPlanetID { get; private set; }
	}
}
