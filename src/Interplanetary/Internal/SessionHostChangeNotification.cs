namespace Interplanetary.Internal {

	/// <summary>
	/// Sent to the guests when the host leaves a session: who hosts it now, and at which address.
	/// </summary>
	public class SessionHostChangeNotification {

		public SessionHostChangeNotification(Identifier newHostId, byte[] newHostIPAddress) {

			NewHostId = newHostId;
			NewHostIPAddress = newHostIPAddress;
		}

		public SessionHostChangeNotification() {
			NewHostId = NetworkingConstants.UNINITIALIZED_PLAYER_ID;
			NewHostIPAddress = new byte[0];
		}

		/// <summary>
		/// ID of the player that becomes the host.
		/// </summary>
		public Identifier NewHostId {
			get; private set;
		}

		/// <summary>
		/// Address bytes of the new host, as given by IPAddress.GetAddressBytes.
		/// </summary>
		public byte[] NewHostIPAddress {
			get; private set;
		}
	}
}
