/*
 * Holds string keys for system chat events: turn end, defeat, disconnect and surrender.
 */
using UnityEngine;

public class ChatSystemMessages : MonoBehaviour {

    public const string CHAT_PLAYER_EOT = "player_turn_end";
    public const string CHAT_PLAYER_DEFEAT = "player_defeat";
    public const string CHAT_PLAYER_DISCONNECT = "player_disconnect";
    public const string CHAT_PLAYER_SURRENDER = "player_surrender";

}
