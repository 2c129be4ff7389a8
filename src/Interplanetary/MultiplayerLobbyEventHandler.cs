/*
 * Callback signature whose sole argument is the sending SessionLobby.
 */
namespace Interplanetary
{
    public delegate void MultiplayerLobbyEventHandler(SessionLobby sender);
}
