/*
 * Sizes an overlay background through its x scale. Start records the starting width as the
 * collapsed size and registers the object with the parent GFXElementScript, which later calls it
 * with the count of active checkboxes. The expanded width is 240 per checkbox, and a count of 0 or
 * less is treated as 1, so 2 active checkboxes give 480 and none gives 240.
 */
using UnityEngine;

public class GFXOverlayBackgroundScript : MonoBehaviour
{
	private float overlayWidthMin;

	private float overlayWidthMax;

	private void Start()
	{
		overlayWidthMin = base.transform.localScale.x;
		overlayWidthMax = 240f;
		// Requires a GFXElementScript on the parent. Registration happens in Start, so the element
		// is not in that list before Start runs.
		base.transform.parent.GetComponent<GFXElementScript>().AddToOverlayUI(base.gameObject);
	}

	public void expandOverlayElement(bool expand, int amount)
	{
		if (amount <= 0)
		{
			amount = 1;
		}
		if (expand)
		{
			base.transform.localScale = new Vector3(overlayWidthMax * (float)amount, base.transform.localScale.y, base.transform.localScale.z);
		}
		else if (!expand)
		{
			base.transform.localScale = new Vector3(overlayWidthMin, base.transform.localScale.y, base.transform.localScale.z);
		}
	}

	public void updateOverlayElementSize(int amount)
	{
		if (amount <= 0)
		{
			amount = 1;
		}
		base.transform.localScale = new Vector3(overlayWidthMax * (float)amount, base.transform.localScale.y, base.transform.localScale.z);
	}
}
