/*
 * Acts as the close button of a tutorial panel. Clicking it destroys its parent panel, itself
 * included.
 */
using UnityEngine;

public class CloseTutorial : MonoBehaviour {

	/// <summary>
	/// Only x is used: y is ignored and the icon is placed at y = 0, z = 0.
	/// </summary>
	public void SetCloseIconPlacement(float x, float y) {
		gameObject.transform.localPosition = new Vector3(x,0,0);
	}
	
	public void Destroy()
	{
		NGUITools.Destroy(transform.parent.gameObject);
	}
	
	void OnClick()
	{
		Destroy();
	}
}
