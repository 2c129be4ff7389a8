/*
 * Connection state: OFF is zero, then DISCONNECTED, then CONNECTED.
 */
namespace Interplanetary.Internal
{
	public enum ConnectionStatus
	{
		 OFF, DISCONNECTED, CONNECTED
	}
}
