using UnityEngine;

namespace Interplanetary {

	/// <summary>
	/// The state of a planet or a projectile at one moment of the action phase, as the simulation sends it to the
	/// display. Not the global ObjectState of TimeStuff.cs, which holds live objects for the time slider: code
	/// inside namespace Interplanetary finds this one first.
	/// </summary>
	public class ObjectState {

		public ObjectState( Identifier objectNetworkId, Vector3 globalPosition, Vector3 localPosition, Quaternion rotation, Vector3 velocity ) {

			ObjectNetworkID = objectNetworkId;
			GlobalPosition = globalPosition;
			LocalPosition = localPosition;
			Rotation = rotation;
			Velocity = velocity;
		}

		public Identifier ObjectNetworkID { get; private set; }

		public Vector3 GlobalPosition { get; private set; }

		public Vector3 LocalPosition { get; private set; }

		public Quaternion Rotation { get; private set; }

		public Vector3 Velocity { get; private set; }
	}
}
