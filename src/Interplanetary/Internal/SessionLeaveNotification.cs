namespace Interplanetary.Internal {

	/// <summary>
	/// This message is sent if player disconnects from the server by
	/// any means to inform other players he is no longer in the session
	/// </summary>
	public class SessionLeaveNotification {

		/// <summary>
		/// The leaving player comes first and the session second, the reverse of
		/// SessionJoinRequest.
		/// </summary>
		public SessionLeaveNotification(Identifier leavingPlayerId, Identifier sessionToLeaveId) {

			PlayerId = leavingPlayerId;
			SessionId = sessionToLeaveId;
		}

		/// <summary>
		/// Both IDs stay uninitialized, so this empty notice matches no real player or session.
		/// </summary>
		public SessionLeaveNotification() {
			PlayerId = NetworkingConstants.UNINITIALIZED_PLAYER_ID;
			SessionId = NetworkingConstants.UNINITIALIZED_SESSION_ID;
		}

		/// <summary>
		/// ID of the leaving player
		/// </summary>
		public Identifier PlayerId {
			get; private set;
		}

		/// <summary>
		/// ID of the session player is leaving from
		/// </summary>
		public Identifier SessionId {
			get; private set;
		}
	}
}
