using Lidgren.Network;

namespace Interplanetary.Internal {

	/// <summary>
	/// A wrapper of gameplay related network messages that is then serialized as a string to an byte array which is then send over network using Lidgren.
	/// </summary>
	public class GameplayMessage {
		 
		public GameplayMessage(MessageType type, string contents) {

			Type = type;
			SendingPlayerId = NetworkingConstants.UNINITIALIZED_PLAYER_ID;
			Contents = contents;
		}

		public GameplayMessage(NetIncomingMessage messageContainer) {

			// Expects the type byte first, so any leading BROADCAST byte that Serialize writes
			// must already have been consumed.
			if( messageContainer.LengthBytes >= 1 ) {
				Type = (MessageType) messageContainer.ReadByte();
				SendingPlayerId = new Identifier(messageContainer.ReadString());
				Contents = messageContainer.ReadString();
			} else {
				Type = MessageType.EMPTY;
				SendingPlayerId = NetworkingConstants.UNINITIALIZED_PLAYER_ID;
				Contents = string.Empty;
			}
		}

		/// <summary>
		/// How should the receiving party try to parse and handle this message.
		/// </summary>
		public MessageType Type {
			get; private set;
		}

		/// <summary>
		/// The actual string contents of the message.
		/// </summary>
		public string Contents {
			get; private set;
		}

		/// <summary>
		/// ID of the player that sents the message.
		/// </summary>
		public Identifier SendingPlayerId {
			get; set;
		}

		public void Serialize( NetOutgoingMessage messageContainer ) {

			// An extra leading byte sits ahead of the layout the NetIncomingMessage constructor
			// reads.
			messageContainer.Write((byte) MessageType.GAMEPLAY);
			messageContainer.Write( (byte) Type );
			// Sent as text and rebuilt with the Identifier string constructor, so its ToString and
			// parsing must round-trip.
			messageContainer.Write(SendingPlayerId.ToString());
			messageContainer.Write( Contents );
		}
	}
}
