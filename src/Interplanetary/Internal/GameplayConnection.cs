/*
 * Contract with one member, sending a GameplayMessage through SendMessageToAll.
 */
namespace Interplanetary.Internal
{
    public interface GameplayConnection
    {
        void SendMessageToAll(GameplayMessage message);
    }
}
