/*
 * Callback signature pairing a received GameplayMessage with its sender's Identifier.
 */
namespace Interplanetary.Internal
{
    public delegate void NetworkGameplayEventHandler(GameplayMessage receivedMessage, Identifier senderId);
}
