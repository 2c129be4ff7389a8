/*
 * On click, re-reads settings through the game manager's handler and then destroys the parent
 * object.
 */
using UnityEngine;

public class InGameCloseSettings : MonoBehaviour
{
    void OnClick()
    {
        GameManager.GetCurrentGameManager.CurrentGameSettingsHandler.ReadSettingValues();
        Destroy(transform.parent.gameObject);
    }
}
