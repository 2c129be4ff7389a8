/*
 * Clicking this label toggles overlay expansion on the parent's GFXElementScript, which must exist
 * on the parent.
 */
using UnityEngine;

public class GXFOverlayLabelScript : MonoBehaviour
{
	private void OnClick()
	{
		base.transform.parent.GetComponent<GFXElementScript>().ToggleOverlayElement();
	}
}
