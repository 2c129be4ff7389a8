/*
 * Writes, clears or recolours the UILabel on the same game object, looking the label up on each
 * call instead of caching it.
 */
using UnityEngine;

public class PlayerNameScript : MonoBehaviour
{
    public void ChangePlayerName(string name)
    {
        gameObject.GetComponent<UILabel>().text = name;
    }

    public void hidePlayerName()
    {
        gameObject.GetComponent<UILabel>().text = string.Empty;
    }

    public void UpdatePlayerNAmeColor(Color playerColor)
    {
        gameObject.GetComponent<UILabel>().color = playerColor;
    }
}
