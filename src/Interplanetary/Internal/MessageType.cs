namespace Interplanetary.Internal
{
	/// <summary>
	/// These byte values are what travels on the wire, so every peer must use the same numbers.
	/// Changing a value breaks compatibility, and new values must stay at or below 255.
	/// </summary>
	public enum MessageType: byte
	{
		EMPTY = 0,
	    SESSIONS_LIST_REQUEST = 1,
		HOST_SESSION = 2, JOIN_SESSION = 3, LEAVE_SESSION = 4, START_GAME = 5,
	    SESSIONS_LIST = 6,
		PLAYER_JOINED = 7, PLAYER_LEFT = 8, SESSION_ID = 9, PLAYER_ID = 10, SESSION_UPDATE = 11, AVAILABLE_LAN_HOST = 12,
	    GUEST_PLAYER = 13,
		GUEST_LIST = 14, PROMOTE_TO_HOST = 15, SESSION_CLOSED = 16,
		NAT_INTRODUCTION_ATTEMPT_HOST = 17, NAT_INTRODUCTION_ATTEMPT_CLIENT = 18, NAT_INTRODUCTION_REQUEST = 19,
		SOLAR_SYSTEM_SETTINGS = 20,
		HOST_ENDPOINT = 21,
		PLAYER_READY = 22,
		GUEST_LIST_REQUEST = 23,

		UNHANDLED_SITUATION = 24, // Can be sent as a reply if a host would receive a message but has not yet sent an answer to the sender

        /// <summary>
        /// Values from here on are game-time messages; the ones before are lobby and connection
        /// messages.
        /// </summary>
        GAMEPLAY = 25,
        // Build events
        BUILDING_BUILT = 26, BUILDING_SOLD = 27, BUILDING_REPAIRED = 28, BUILDING_ID = 29, BUILDING_PROJECT = 30, BUILDING_UPGRADE = 31,
        // Power grid
        POWER_GRID_MODIFIED = 32,
        // Effect events
        WEAPON_SHOT_WITH = 33, PROJECTILE_DESTRUCTION = 34,
        // End of turn
        GAME_STATE_SYNC = 35,
        ACTION_PHASE_DATA = 36,
        END_OF_TURN = 37,
        TURN_PROCESSED = 38,

        PERMISSION_TO_START = 39,
        CONNECTION_INSTRUCTIONS = 40,
        CHAT_MESSAGE = 41,
        PLAYER_DATA = 42,
        PLAYER_DEFEAT = 43,
        PLAYER_SURRENDER = 44,
        RESEND_EOT_DATA = 45,
        EOT_DATA_PROCESS = 46,
        END_OF_PROCESSING = 47,
        FORCE_TURN = 48,
        RESULT_RECEPTION_CONFIRM = 49,
        GUEST_ENDPOINT = 50,
        READY_TO_HOST_CONFIRM = 51

	}
}
