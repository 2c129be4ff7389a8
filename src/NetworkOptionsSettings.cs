/*
 * Tracks whether the UPnP or port controls changed and writes them to PlayerPrefs only in that
 * case. OnSelectionChange raises the flag, and UpdateNetworkOptionSettings reloads both controls
 * and clears it. ApplyNetworkOptionSettings stores both values as floats.
 */
using UnityEngine;

public class NetworkOptionsSettings : MonoBehaviour
{

    public UPnPOptions UPnP;

    public GameplayPortOptions GameplayPort;

    private bool networkSettingsChanged;

    public void OnSelectionChange()
    {
        networkSettingsChanged = true;
    }

    public void UpdateNetworkOptionSettings()
    {
        UPnP.UpdateList();
        GameplayPort.UpdateGameplayPort();
        networkSettingsChanged = false;
    }

    public void ApplyNetworkOptionSettings()
    {
        float UPnPSelection = 0f;
        float Port = 0f;

        if (networkSettingsChanged)
        {
            if (UPnP.GetUPnPSelection())
            {
                // UPnP is stored as 1 for Yes and 0 otherwise.
                UPnPSelection = 1f;
            }

            Port = GameplayPort.GetCurrentPort();


            PlayerPrefs.SetFloat(GameSettingsDataHandler.SettingValues.network_upnp.ToString(), UPnPSelection);
            PlayerPrefs.SetFloat(GameSettingsDataHandler.SettingValues.network_port.ToString(), Port);

            networkSettingsChanged = false;
        }
    }
}
