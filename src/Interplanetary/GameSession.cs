using System.Collections.Generic;
using Interplanetary.Internal;

namespace Interplanetary {

	/// <summary>
	/// “A game session is keeping track of all the connected players and managing the communication flow between players on the network.” 
	/// Game session is managing communication and providing information about a single game. A single game consists of connected players and a game type.
	/// </summary>
	public class GameSession {

		#region Constructor

		/// <summary>
		/// The host is added to the player list by SessionData, so callers must not add it again or
		/// it will appear twice.
		/// </summary>
		public GameSession( MultiplayerPlayer sessionHost, string sessionName, string sessionPassword, string gameVersion ) {

			SessionData = new SessionData( sessionHost, sessionName, sessionPassword, gameVersion );

		}

		/// <summary>
		/// Leaves the host as a blank player that is not in the player list, so the host and the
		/// list can disagree until a host is promoted.
		/// </summary>
		public GameSession() {
			SessionData = new SessionData();
		}

		/// <summary>
		/// Every property below reads through this object, so replacing it swaps the whole session
		/// state at once.
		/// </summary>
		public SessionData SessionData { get; set; }

		#endregion

		#region Public Properties

		/// <summary>
		/// Is the session already started ?
		/// </summary>
		public bool SessionStarted {
			get {
				return SessionData.SessionStarted;
			}
		}

		/// <summary>
		/// The player that is hosting the session.
		/// </summary>
		public MultiplayerPlayer SessionHost {
			get {
				return SessionData.SessionHost;
			}
		}

		/// <summary>
		/// The name of the session.
		/// </summary>
		public string SessionName {
			get {
				return SessionData.SessionName;
			}
		}

		/// <summary>
		/// The password for joining the session - if blank, no password is required. Optional.
		/// </summary>
		public string SessionPassword {
			get {
				return SessionData.SessionPassword;
			}
		}

		/// <summary>
		/// The unique ID of the session, uniquely identifing it accross all the active GameSessions running on the server.
		/// </summary>
		public Identifier SessionId {
			get {
				return SessionData.SessionId;
			}
			// The only session field GameSession lets callers change after construction besides
			// the start flag and the player list.
			set {
				SessionData.SessionId = value;
			}
		}

		/// <summary>
		/// The collection of players currently connected to the session.
		/// </summary>
		public List<MultiplayerPlayer> Players {
			// Returns the live list, so changes made through it bypass AddPlayer and RemovePlayer.
			get {
				return SessionData.Players;
			}
		}

		/// <summary>
		/// The version of the game the players are required to have in order to be able to connect to the game and play.
		/// </summary>
		public string GameVersion {
			get {
				return SessionData.GameVersion;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds a new player to session. 
		/// </summary>
		/// <param name="newPlayer">The MultiplayerPlayer that will be added to the session.</param>
		public void AddPlayer( MultiplayerPlayer newPlayer ) {

			SessionData.AddPlayer( newPlayer );

		}

		/// Removes a player with supplied ID from the session. Calling this method with a non-existent player ID will result with no effect.
		public void RemovePlayer( Identifier playerId ) {

			SessionData.RemovePlayer( playerId );

		}

		/// <summary>
		/// Changes the session host to the new host. Calling this method with a non-existent host ID will have no effect.
		/// </summary>
		/// <param name="newHostId">the ID of the new host that becomes the host of the session, if the ID is not found, no new host will be assigned.</param>
		public void PromoteNewHost( Identifier newHostId ) {

			SessionData.PromoteNewHost( newHostId );

		}

		/// <summary>
		/// Call this to mark that the game has started.
		/// </summary>
		public void StartSession() {

			// There is no way back to false here; once started, the session stays started.
			SessionData.SessionStarted = true;

		}

		#endregion
	}
}
