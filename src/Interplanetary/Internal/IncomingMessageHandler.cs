/*
 * Callback signature taking one received IncomingNetworkMessage.
 */
namespace Interplanetary.Internal
{
    public delegate void IncomingMessageHandler(IncomingNetworkMessage receivedMessage);
}
