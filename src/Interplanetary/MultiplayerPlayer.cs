namespace Interplanetary {
	/// <summary>
	/// Describes a player taking part in a multiplayer game.
	/// </summary>
	public class MultiplayerPlayer {
		#region Constructors

		/// <summary>
		/// The only constructor that sets GameVersion; the others leave it null.
		/// </summary>
		public MultiplayerPlayer( Identifier playerId, string playerName, string gameVersion ) {

			PlayerName = playerName;
			PlayerId = playerId;
			GameVersion = gameVersion;

		}

		public MultiplayerPlayer( string playerName ) {

			PlayerName = playerName;
			// The player has no usable ID until PlayerId is assigned, and all such players share
			// this same value.
			PlayerId = NetworkingConstants.UNINITIALIZED_PLAYER_ID;
		}

		public MultiplayerPlayer() {

			PlayerName = string.Empty;
			PlayerId = NetworkingConstants.UNINITIALIZED_PLAYER_ID;
		}

		#endregion

		/// <summary>
		/// The name of the player.
		/// </summary>
		public string PlayerName {
			get; set;
		}

		/// <summary>
		/// The unique ID of the player, identifing him accross all the active players connected to the server.
		/// </summary>
		public Identifier PlayerId {
			get; set;
		}

		/// <summary>
		/// The version of the game the player is using for playing.
		/// </summary>
		public string GameVersion {
			get; private set;
		}

		/// <summary>
		/// The password for joining to the game session the player belongs to. 
		/// </summary>
		public string SessionPassword {
			// Never set by any constructor, so it is always null.
			get; private set;
		}
	}
}
