using System.Collections.Generic;

namespace Interplanetary.Internal {

	/// <summary>
	/// The list of open sessions as the lobby server sends it.
	/// </summary>
	public class SessionCollection {

		public SessionCollection() {
			Sessions = new List<GameSession>();
		}

		/// <summary>
		/// The sessions open for joining.
		/// </summary>
		public List<GameSession> Sessions {
			get; private set;
		}
	}
}
