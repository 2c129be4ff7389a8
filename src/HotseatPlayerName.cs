using UnityEngine;

/// <summary>
/// Insertfields for the hotseatgame UI.
/// </summary>
public class HotseatPlayerName : MonoBehaviour {

    public UILabel playerNameLabel;

    /// <summary>
    /// Gets the name of the player.
    /// </summary>
    /// <returns>The player name.</returns>
    public string GetPlayerName()
    {
        // The label text is the player name, so an edited label changes what GetPlayerNames
        // returns.
        return playerNameLabel.text;
    }
}
