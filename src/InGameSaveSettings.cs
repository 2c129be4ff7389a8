/*
 * Applies the resolution through the parent's InGameOptionsMenu before writing settings. With
 * SaveAndClose set, it also destroys that parent.
 */
using UnityEngine;

public class InGameSaveSettings : MonoBehaviour
{
    public bool SaveAndClose;

    void OnClick()
    {
        transform.parent.gameObject.GetComponent<InGameOptionsMenu>().ChangeResolution();
        GameManager.GetCurrentGameManager.CurrentGameSettingsHandler.WriteValues();

        if (SaveAndClose)
        {
            Destroy(transform.parent.gameObject);
        }
    }
}
