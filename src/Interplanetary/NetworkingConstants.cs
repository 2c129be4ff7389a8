namespace Interplanetary {

	/// <summary>
	/// IDs that stand for "no ID yet". They are text, so they never equal a real ID: those are numbers (counters from
	/// 0, hotseat players from 1, Lidgren unique identifiers) or endpoint texts.
	/// </summary>
	public static class NetworkingConstants {

		/// <summary>
		/// The text of an empty Identifier, e.g. the planet of a projectile that hit no planet.
		/// </summary>
		public const string EMPTY_IDENTIFIER = "";

		public static readonly Identifier UNINITIALIZED_ID = new Identifier( "UNINITIALIZED_ID" );

		public static readonly Identifier UNINITIALIZED_PLAYER_ID = new Identifier( "UNINITIALIZED_PLAYER_ID" );

		public static readonly Identifier UNINITIALIZED_SESSION_ID = new Identifier( "UNINITIALIZED_SESSION_ID" );
	}
}
