using UnityEngine;

namespace Interplanetary
{
    /// <summary>
    /// Used to keep track of the buildings on the server's end.
    /// </summary>
    public class ServerBuildingCollection : BuildingCollection
    {
        /// <summary>
        /// The base constructor's own IDStore is replaced by the shared one passed in, so changes
        /// here are seen by every holder of that store.
        /// </summary>
        public ServerBuildingCollection(IDStore buildingIDs)
        {
            m_idGenerator = buildingIDs;
        }

        public void StopUsingID(Identifier id)
        {
            m_idGenerator.StopUsingID(id);
        }

        public void StartUsingID(Identifier id)
        {
            m_idGenerator.RegisterIDAsUsed(id);
        }
    }
}
