/*
 * Shows one player in the chat box as a coloured sphere whose name stays hidden until hovered. The
 * turn status swaps between the outline and full sphere sprites. A disconnect switches to the
 * loading sprite and limits the hover alpha of the name to 0.75.
 */
using UnityEngine;

public class ChatboxPlayerIcon : MonoBehaviour {

    public UISprite PlayerSprite;
    public UILabel PlayerName;

    private string fullSprite = "chat_fullsphere";
    private string emptySprite = "chat_linesphere";
    private string disconnectSprite = "player_orbit_loading";

    /// <summary>
    /// Name alpha used while hovering; lowered once when the player disconnects.
    /// </summary>
    private float m_maxAlpha = 1.0f;

    public void SetPlayerInformation(Color _playerColor, string _playerName){
        PlayerSprite.color = _playerColor;
        PlayerName.text = _playerName;
        PlayerName.color = _playerColor;
        PlayerName.alpha = 0.0f;
    }

    public void SetPlayerTurnStatus(bool status) {
        Debug.Log(PlayerName.text + "'s turn status: " + (bool)status);
        // True shows the outline sphere and false the full one.
        if(status) {
            PlayerSprite.spriteName = emptySprite;
        }
        else {
            PlayerSprite.spriteName = fullSprite;
        }
    }

    public void SetPlayerConnectionStatus(bool status){
        // Only false changes anything, and nothing here restores the sprite or the alpha
        // afterwards.
        if(!status) {
            m_maxAlpha = 0.75f;
            PlayerSprite.spriteName = disconnectSprite; 
        }
    }

    private void OnHover(bool hover) {
        if(hover) {
            PlayerName.alpha = m_maxAlpha;
        }
        else {
            PlayerName.alpha = 0.0f;
        }
    }
}
