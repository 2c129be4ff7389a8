/*
 * Shows the parent MaterialRecourceBar's material count in a hover tooltip and clears the popup on
 * exit or click.
 */
using UnityEngine;

public class materialBarTooltip : MonoBehaviour
{
    private void OnClick()
    {
        GUI_Manager.GetInstance().GetPopSystem().CleanUp();
    }

    private void OnHover(bool hover)
    {
        if (hover)
        {
            // Requires a MaterialRecourceBar on the direct parent. The value is the one cached by
            // that bar, which is 1 when the player held 0.
            int currentValue = transform.parent.gameObject.GetComponent<MaterialRecourceBar>().GetCurrentMaterial();
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger("Amount of material you have left: " + currentValue);
        }
        else
        {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }
}
