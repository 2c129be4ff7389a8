using System.Collections.Generic;

namespace Interplanetary {

	/// <summary>
	/// IDStore keeps track of the in use identifiers and is the source of available identifiers.
	/// </summary>
	public class IDStore {

		private List<Identifier> m_IdsInUse;
		private List<Identifier> m_recycledIds;

		public IDStore() {
			m_IdsInUse = new List<Identifier>();
			m_recycledIds = new List<Identifier>();
		}

		/// <summary>
		/// Calling this method with return the next available free identifier, that you can then use to identify some entity, and then pass it around with the commands.
		/// </summary>
		/// <returns>Next free unused Identifier, begins counting at 0.</returns>
		public Identifier GetNextAvailableID() {

			// Reused IDs come out in the order they were freed, because index 0 is the oldest
			// entry.
			Identifier newId = null;

			// If we have any recycled IDs, reuse them first
			if( m_recycledIds.Count > 0 ) {

				newId = m_recycledIds[0];
				m_recycledIds.Remove( newId );
			} else {

				// Otherwise just get next available one from the count
				// Double checks if for some reason the id has already been registered as in use.

				int counter = m_IdsInUse.Count;

				// Starts at the in-use count, not at the highest ID. With 0 and 2 in use and
				// nothing recycled, it tries 2, finds it taken and hands out 3.
				newId = new Identifier( counter );
				// This loop depends on Identifier equality by value; with reference equality a
				// fresh Identifier never matches and duplicates slip through.
				while( m_IdsInUse.Contains( newId ) ) {
					counter++;
					newId = new Identifier( counter );
				}
			}

			// Finally add it to the list of registered IDs, and hand it to recipient
			m_IdsInUse.Add( newId );
			return newId;
		}

		/// <summary>
		/// Retrieves list of IDs that are currently marked as used. 
		/// </summary>
		/// <returns>Collection of Identifiers that are marked as used.</returns>
		public List<Identifier> GetUsedIDs() {

			// Returns the internal list itself, so callers can change it without going through
			// this class.
			return m_IdsInUse;
		}

		/// <summary>
		/// Marks a ID as in use. Calling this method with already used ID has no effect.
		/// </summary>
		/// <param name="id">The ID supplied by GetNextAvailableID method that is being marked as unavailable</param>
		public void RegisterIDAsUsed( Identifier id ) {

			if( !m_IdsInUse.Contains( id ) ) {
				m_IdsInUse.Add( id );
				// Removes the ID from the recycled pool so it cannot be handed out twice.
				m_recycledIds.Remove( id );
			}
		}

		/// <summary>
		/// Marks an ID as free and available for distribution by a next call of GetNextAvailableID. Calling this method with
		///  non-existant ID has no effect.
		/// </summary>
		/// <param name="id">The ID previously supplied by GetNextAvailableID method that is being marked as available to be reused by GetNextAvailableID.</param>
		public void StopUsingID( Identifier id ) {

			// Only IDs currently in use are recycled, so freeing the same ID twice adds it to the
			// pool once.
			if( m_IdsInUse.Remove( id ) ) {
				// Put it into recyled pool for use by Get_Next... method. 

				m_recycledIds.Add( id );
			}

		}
	}

}
