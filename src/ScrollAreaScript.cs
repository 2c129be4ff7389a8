/*
 * Closes the tutorial on a right click and pages with the scroll wheel: a negative delta pages up,
 * a positive one pages down, and zero does nothing.
 */
using UnityEngine;

public class ScrollAreaScript : MonoBehaviour {

    public GameObject textureParent;

    void OnClick() {
        if (UICamera.currentTouchID == -2) {
            GUI_Manager.GetInstance().GetTutorialSystem().CleanTutorialMenu();
        }
    }

    void OnScroll(float delta) {
        if (delta<0) {
            textureParent.GetComponent<ChangeTutorialTexture>().PageUp();
        }
        if (delta>0) {
            textureParent.GetComponent<ChangeTutorialTexture>().PageDown();
        }
    }
    
}
