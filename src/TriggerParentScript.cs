/*
 * Forwards a left mouse click to the TechnologyUIScript on the referenced object. In NGUI, touch
 * ID -1 is the left mouse button, so other buttons and touches are ignored.
 */
using UnityEngine;

public class TriggerParentScript : MonoBehaviour
{
	public GameObject parentReference;
    
    void OnClick()
    {
	 	if ((UICamera.currentTouchID == -1) && (parentReference != null) && (parentReference.GetComponent<TechnologyUIScript>()!=null))
		{
			parentReference.GetComponent<TechnologyUIScript>().ClickTrigger();
		}
    }
}
