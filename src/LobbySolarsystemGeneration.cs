// OnlineHostLobbyGUI and OnlineGuestLobbyGUI name this namespace in a using directive; none of the
// types they use lives in it, so it is only declared here.
namespace LobbySolarsystemGeneration
{
}
