using Lidgren.Network;

namespace Interplanetary.Internal {

	/// <summary>
	/// Wraps the message type and content before sending.
	/// </summary>
	public class OutgoingNetworkMessage {
		#region Constructors

		/// <summary>
		/// Runs the empty initializer first, then overwrites both fields.
		/// </summary>
		public OutgoingNetworkMessage( MessageType type, string contents ) : this() {

			Type = type;
			Contents = contents;
		}

		public OutgoingNetworkMessage() {

			initializeEmpty();
		}

		#endregion

		/// <summary>
		/// How should the receiver of this message handle it.
		/// </summary>
		public MessageType Type {
			get; private set;
		}

		/// <summary>
		/// The actual contents of the message to be sent.
		/// </summary>
		public string Contents {
			get; private set;
		}

		private void initializeEmpty() {

			Type = MessageType.EMPTY;
			Contents = string.Empty;
		}

		/// <summary>
		/// Writes the type byte, then the string. The reader must take them in this order.
		/// </summary>
		public void Serialize( NetOutgoingMessage messageContainer ) {

			messageContainer.Write( (byte) Type );
			messageContainer.Write( Contents );
		}
	}
}
