/*
 * Applies the menu's pending changes, writes the settings, and with SaveAndClose destroys the menu
 * object.
 */
using UnityEngine;

public class SaveSettings : MonoBehaviour
{
    public bool SaveAndClose;
    public OptionsMenu Menu;

    void OnClick()
    {
        Menu.ApplyChanges();
        Menu.GetGameSettingsDataHandler().WriteValues();

        if (SaveAndClose)
        {
            Destroy(Menu.gameObject);
        }
    }
}
