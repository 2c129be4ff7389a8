/*
 * Two callback signatures: one given a sender Identifier, one parameterless.
 */
namespace Interplanetary.Internal
{
    public delegate void UnconnectedDataHandler(Identifier senderId);
    public delegate void NetworkEventHandler();
}
