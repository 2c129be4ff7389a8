/*
 * A Unity component whose only member is a nested enum of closing reasons.
 */
using UnityEngine;

public class NetworkClosingMessages : MonoBehaviour {

    public enum reason
    {
        NetworkClosingDown,
        Disconnected,
        Defeated,
        Surrendered,
        Won
    }

}
