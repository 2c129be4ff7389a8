/*
 * Holds one chat line: the sender's name and colour, the message text, and whether it is a system
 * message.
 */
using UnityEngine;

public class ChatMessage {

    public string PlayerName { get; set; }
    public Color PlayerColor { get; set; }
    public string Message { get; set; }
    public bool IsSystemMessage { get; set; }

    public ChatMessage(string _playerName, Color _playerColor, string _message, bool _isSysMsg) {
        PlayerName = _playerName;
        PlayerColor = _playerColor;
        Message = _message;
        IsSystemMessage = _isSysMsg;
    }
}
