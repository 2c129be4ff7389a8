/*
 * Shows the stored network port as label text, and parses that text back to an int when
 * NetworkOptionsSettings applies changes.
 */
using UnityEngine;

public class GameplayPortOptions : MonoBehaviour
{
    public UILabel Port;

    private void Start()
    {
        UpdateGameplayPort();
    }

    public void UpdateGameplayPort()
    {
        Port.text = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.network_port.ToString()).ToString();
    }

    public int GetCurrentPort()
    {
        int cur = int.Parse(Port.text);       
        return cur;
    }
}
