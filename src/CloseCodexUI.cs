/*
 * A click closes the codex by asking its controller to clean up the codex UI.
 */
using UnityEngine;

public class CloseCodexUI : MonoBehaviour {

    public CodexUI CodexUI;

    void OnClick() {
        CodexUI.GetCodexController().CleanCodexUI();
    }
}
