namespace Interplanetary.Internal {

	/// <summary>
	/// Sent by client when attempting to join an session. Holds information about the player requesting to join and ID of the session he wants to join.
	/// </summary>
	public class SessionJoinRequest {
		
		/// <summary>
		/// Holds the player object given to it, so later changes to that player show through this
		/// request.
		/// </summary>
		public SessionJoinRequest(Identifier sessionId, MultiplayerPlayer joiningPlayer) {
			
			SessionId = sessionId;
			JoiningPlayer = joiningPlayer;
		}

		/// <summary>
		/// The empty form uses uninitialized IDs and a blank player, so it never points at a real
		/// session.
		/// </summary>
		public SessionJoinRequest() {
			SessionId = NetworkingConstants.UNINITIALIZED_SESSION_ID;
			JoiningPlayer = new MultiplayerPlayer();
		}

		/// <summary>
		/// ID of the session the player wants to join.
		/// </summary>
		public Identifier SessionId {
			get; private set;
		}

		/// <summary>
		/// Holds information about the player requesting to join into the session.
		/// </summary>
		public MultiplayerPlayer JoiningPlayer {
			get; private set;
		}
	}
}
