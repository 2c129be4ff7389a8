using UnityEngine;
using System;

/// <summary>
/// Base for lobby screens where a guest waits for the host to start; subclasses decide how leaving
/// works.
/// </summary>
public abstract class GuestLobbyGUI : MonoBehaviour
{
    /// <summary>
    /// Called when start waiting for game to start.
    /// </summary>
    public event EventHandler WaitingForGameStartStarted;
    /// <summary>
    /// Raises the start wait started event.
    /// </summary>
    protected void raiseStartWaitStartedEvent()
    {
        // The null check skips raising when nobody has subscribed, which would otherwise throw.
        if (WaitingForGameStartStarted != null)
        {
            WaitingForGameStartStarted(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Call this function to leave the lobby.
    /// </summary>
    public abstract void LeaveLobby();
}
