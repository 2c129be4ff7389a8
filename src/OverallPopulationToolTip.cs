/*
 * Hover passes to the parent's tooltip; leaving clears the popup through the GUI manager.
 */
using UnityEngine;

public class OverallPopulationToolTip : MonoBehaviour {

    public OverallPopulationInfoScript MyParent;
	
    private void OnHover(bool hover)
    {
        if(hover)
        {
            MyParent.InitToolTip();
        }
        else
        {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }
}
