using Lidgren.Network;

namespace Interplanetary.Internal {

	/// <summary>
	/// Wraps an incoming network message and deserializes it.
	/// </summary>
	public class IncomingNetworkMessage {

		#region Constructors

		public IncomingNetworkMessage( NetIncomingMessage messageContainer ) {

			// An empty container yields empty contents instead of a failed read.
			if( messageContainer.LengthBytes >= 1 ) {
				// Reads only a string with no type byte first, so this fits bodies with no leading
				// type byte; an OutgoingNetworkMessage body starts with one.
				Contents = messageContainer.ReadString();
			} else {
				initializeEmpty();
			}
		}

		public IncomingNetworkMessage( string contents ) {

			Contents = contents;
		}

		public IncomingNetworkMessage() {

			initializeEmpty();
		}

		#endregion

		/// <summary>
		/// Contents of the incoming message.
		/// </summary>
		public string Contents {
			get; private set;
		}

		private void initializeEmpty() {

			Contents = string.Empty;
		}
	}
}
