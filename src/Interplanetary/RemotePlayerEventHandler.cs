/*
 * Callback signature identifying a remote player by its Identifier.
 */
using Interplanetary.Internal;

namespace Interplanetary
{
    public delegate void RemotePlayerEventHandler(Identifier remotePlayerId);
}
