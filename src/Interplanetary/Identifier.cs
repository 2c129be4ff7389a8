namespace Interplanetary {

	/// <summary>
	/// Identifies a player, a session, a planet, a building or a projectile. The ID is kept as text, so an ID made
	/// from a counter (int), from a Lidgren unique identifier (long) or read back from a message (string) compares
	/// by its value: new Identifier(5L) equals new Identifier("5"), and ToString() gives back the text the string
	/// constructor takes.
	/// </summary>
	public class Identifier {

		#region Constructors

		/// <summary>
		/// An empty ID, the value of an identifier that has not been told yet.
		/// </summary>
		public Identifier() {
			ID = NetworkingConstants.EMPTY_IDENTIFIER;
		}

		public Identifier( int id ) {
			ID = id.ToString();
		}

		public Identifier( long id ) {
			ID = id.ToString();
		}

		public Identifier( string id ) {
			ID = id;
		}

		#endregion

		/// <summary>
		/// The text of the ID. Settable for ServiceStack.Text, which writes an Identifier as {"ID":"..."}.
		/// </summary>
		public string ID {
			get; set;
		}

		public override string ToString() {
			return ID;
		}

		public override bool Equals( object obj ) {
			Identifier other = obj as Identifier;
			return !ReferenceEquals( other, null ) && ID == other.ID;
		}

		public override int GetHashCode() {
			return ID == null ? 0 : ID.GetHashCode();
		}

		public static bool operator ==( Identifier a, Identifier b ) {
			if( ReferenceEquals( a, null ) ) {
				return ReferenceEquals( b, null );
			}
			return a.Equals( b );
		}

		public static bool operator !=( Identifier a, Identifier b ) {
			return !( a == b );
		}
	}
}
