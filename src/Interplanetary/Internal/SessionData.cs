using System.Collections.Generic;

namespace Interplanetary.Internal {
	/// <summary>
	/// Holds all the important information describing a game session (like the list of currently connected players).
	/// </summary>
	public class SessionData {

		private Log m_logger;

		#region Constructor

		public SessionData( MultiplayerPlayer sessionHost, string sessionName, string sessionPassword, string gameVersion ) {

			SessionHost = sessionHost;
			SessionName = sessionName;
			SessionPassword = sessionPassword;
			GameVersion = gameVersion;

			// The ID stays uninitialized until someone assigns SessionId, so two new sessions
			// compare equal by ID until then.
			SessionId = NetworkingConstants.UNINITIALIZED_SESSION_ID;
			Players = new List<MultiplayerPlayer>();
			m_logger = new Log( "session_data" );
			// The logger and player list must exist before this call, because AddPlayer appends to
			// Players.
			AddPlayer( sessionHost );
			SessionStarted = false;

		}

		/// <summary>
		/// No GameVersion is set here, so it stays null, unlike the name and password, which become
		/// empty strings.
		/// </summary>
		public SessionData() {

			SessionHost = new MultiplayerPlayer();
			SessionName = string.Empty;
			SessionPassword = string.Empty;
			SessionId = NetworkingConstants.UNINITIALIZED_SESSION_ID;
			Players = new List<MultiplayerPlayer>();
			m_logger = new Log( "session_data" );
			SessionStarted = false;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The player that is hosting the session.
		/// </summary>
		public MultiplayerPlayer SessionHost {
			get; private set;
		}

		/// <summary>
		/// The name of the session.
		/// </summary>
		public string SessionName {
			get; private set;
		}

		/// <summary>
		/// The password for joining the session - if blank, no password is required. Optional.
		/// </summary>
		public string SessionPassword {
			get; private set;
		}

		/// <summary>
		/// The version of the game the players are required to have in order to be able to connect to the game and play.
		/// </summary>
		public string GameVersion {
			get; private set;
		}

		/// <summary>
		/// The unique ID of the session, uniquely identifing it accross all the active GameSessions running on the server.
		/// </summary>
		public Identifier SessionId {
			get; set;
		}

		/// <summary>
		/// The collection of players currently connected to the session.
		/// </summary>
		public List<MultiplayerPlayer> Players {
			get; private set;
		}

		/// <summary>
		/// Is the session already started ?
		/// </summary>
		public bool SessionStarted {
			get; set;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds a new player to session. 
		/// </summary>
		/// <param name="newPlayer">The MultiplayerPlayer that will be added to the session.</param>
		public void AddPlayer( MultiplayerPlayer newPlayer ) {

			// Duplicates and null are accepted as they are; nothing checks for an existing player
			// ID.
			Players.Add( newPlayer );

		}


		/// <summary>
		/// Removes a player with supplied ID from the session. Calling this method with a non-existant player ID will result with no effect.
		/// </summary>
		/// <param name="playerId">The ID of the player to remove.</param>
		public void RemovePlayer( Identifier playerId ) {

			for( int i = 0; i < Players.Count; i++ ) {
				MultiplayerPlayer _player = Players[i];
				// Only the first match is removed, so a player added twice leaves one copy behind.
				if( _player.PlayerId == playerId ) {
					Players.RemoveAt( i );
					break;
				}
			}

		}

		/// <summary>
		/// Changes the session host to the new host. Calling this method with a non-existant host ID will have no effect.
		/// </summary>
		/// <param name="newHostId">the ID of the new host that becomes the host of the session, if the ID is not found, no new host will be assigned.</param>
		public void PromoteNewHost( Identifier newHostId ) {

			// The new host must already be in Players; the old host stays in the list either way.
			MultiplayerPlayer newHost = Players.Find( ( _player ) => _player.PlayerId == newHostId );
			if( newHost != null ) {

				SessionHost = newHost;

			} else {

				// Only logs; SessionHost keeps its previous value.
				m_logger.BufferDebug( "Tried to promote into a host of a session a player that wasn't found to be in the session. Ie. collection of players did not contain a player whose ID would match the given player ID." );

			}
		}

		#endregion
	}
}
