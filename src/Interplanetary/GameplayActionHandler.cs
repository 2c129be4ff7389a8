/*
 * Callback signature receiving a single GameplayMessage from the Internal namespace.
 */
using Interplanetary.Internal;

namespace Interplanetary
{
    public delegate void GameplayActionHandler(GameplayMessage message);
}
