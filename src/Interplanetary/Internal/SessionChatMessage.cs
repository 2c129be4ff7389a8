namespace Interplanetary.Internal {

	/// <summary>
	/// A chat line written in a session lobby. Sent to the lobby server, which passes it on to the
	/// other players of the session.
	/// </summary>
	public class SessionChatMessage {

		public SessionChatMessage(Identifier playerId, string playerName, string chatMessage) {

			PlayerId = playerId;
			PlayerName = playerName;
			ChatMessage = chatMessage;
		}

		public SessionChatMessage() {
			PlayerId = NetworkingConstants.UNINITIALIZED_PLAYER_ID;
			PlayerName = string.Empty;
			ChatMessage = string.Empty;
		}

		/// <summary>
		/// ID of the player who wrote the line.
		/// </summary>
		public Identifier PlayerId {
			get; private set;
		}

		/// <summary>
		/// Name of the player who wrote the line.
		/// </summary>
		public string PlayerName {
			get; private set;
		}

		/// <summary>
		/// The line itself.
		/// </summary>
		public string ChatMessage {
			get; private set;
		}
	}
}
