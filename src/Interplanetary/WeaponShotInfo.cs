using UnityEngine;

namespace Interplanetary {

	/// <summary>
	/// One shot of a weapon, as the end of a turn reports it: who shot with which weapon from which planet, how,
	/// when in the action phase and from where. The action phase gives it the ID of its projectile.
	/// </summary>
	public class WeaponShotInfo {

		public WeaponShotInfo( Identifier ownerId, Identifier weaponId, Identifier originPlanetId, float power,
			Vector3 shootingDirection, float shootingDelay, Vector3 projectilePosition, SurfaceTargetingData surfaceTarget ) {

			this.ownerId = ownerId;
			WeaponId = weaponId;
			OriginPlanetId = originPlanetId;
			Power = power;
			ShootingDirection = shootingDirection;
			ShootingDelay = shootingDelay;
			ProjectilePosition = projectilePosition;
			SurfaceTarget = surfaceTarget;
		}

		/// <summary>
		/// The player who owns the weapon.
		/// </summary>
		public Identifier ownerId { get; private set; }

		public Identifier WeaponId { get; private set; }

		/// <summary>
		/// The planet the weapon stands on. Its projectile is not pulled by it.
		/// </summary>
		public Identifier OriginPlanetId { get; private set; }

		public float Power { get; private set; }

		public Vector3 ShootingDirection { get; private set; }

		/// <summary>
		/// Seconds from the start of the action phase to the shot.
		/// </summary>
		public float ShootingDelay { get; private set; }

		public Vector3 ProjectilePosition { get; private set; }

		/// <summary>
		/// Where on a planet a seeking projectile aims; null for a plain shot.
		/// </summary>
		public SurfaceTargetingData SurfaceTarget { get; private set; }

		/// <summary>
		/// The ID of the projectile the shot makes.
		/// </summary>
		public Identifier ProjectileID { get; set; }
	}
}
