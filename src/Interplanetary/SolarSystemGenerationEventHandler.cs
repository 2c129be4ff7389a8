/*
 * Callback signature receiving LobbySceneTransition settings as its single argument.
 */
namespace Interplanetary
{
    public delegate void SolarSystemGenerationEventHandler(LobbySceneTransition settings);
}
