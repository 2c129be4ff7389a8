using UnityEngine;

namespace Interplanetary {

	/// <summary>
	/// One of the pieces a projectile splits into: where it lands relative to the hit planet, and how it explodes.
	/// </summary>
	public class SubprojectileData {

		public SubprojectileData( Vector3 destinationRelativeToTarget, ExplosionType explosion, float planetRotationY ) {

			DestinationRelativeToTarget = destinationRelativeToTarget;
			Explosion = explosion;
			PlanetRotationY = planetRotationY;
		}

		public Vector3 DestinationRelativeToTarget { get; private set; }

		public ExplosionType Explosion { get; private set; }

		/// <summary>
		/// The y component of the hit planet's rotation when the split was computed.
		/// </summary>
		public float PlanetRotationY { get; private set; }
	}
}
