using System.Collections.Generic;

namespace Interplanetary {

	/// <summary>
	/// A projectile splitting into subprojectiles above a planet. A projectile that does not split gives a split at
	/// float.MinValue with no subprojectiles.
	/// </summary>
	public class SubprojectileSplit {

		public SubprojectileSplit( float timeOfSplit, List<SubprojectileData> subprojectiles, Identifier hitPlanetId ) {

			TimeOfSplit = timeOfSplit;
			Subprojectiles = subprojectiles;
			HitPlanetID = hitPlanetId;
		}

		/// <summary>
		/// Seconds from the start of the action phase.
		/// </summary>
		public float TimeOfSplit { get; private set; }

		public List<SubprojectileData> Subprojectiles { get; private set; }

		public Identifier HitPlanetID { get; private set; }
	}
}
