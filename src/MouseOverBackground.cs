/*
 * Wraps the UISlicedSprite that forms a tooltip's background. It exposes the four border values
 * and uses the transform's local scale as the box width and height. It sizes the box, and for
 * tutorial boxes it also positions the close icon.
 */
using UnityEngine;

public class MouseOverBackground : MonoBehaviour
{

	UISlicedSprite mouseOverBackgroundBox;
	Transform backgroundTrans;
	void Awake()
	{	
		mouseOverBackgroundBox = GetComponent<UISlicedSprite>();
		backgroundTrans = mouseOverBackgroundBox.transform;
	}

	public float GetBorderX()
	{
		return mouseOverBackgroundBox.border.x;
	}

	public float GetBorderY()
	{
		return mouseOverBackgroundBox.border.y;
	}

	public float GetBorderZ()
	{
		return mouseOverBackgroundBox.border.z;
	}

	public float GetBorderW()
	{
		return mouseOverBackgroundBox.border.w;
	}

	/// <summary>
	/// The local scale doubles as the sprite's size, so width and height are read from it.
	/// </summary>
	public float GetbackgroundWidth()
	{
		return transform.localScale.x;
	}

	public float GetBackgroundHeight()
	{
		return transform.localScale.y;
	}

	public void SetMouseOverBackgroundSize(Vector3 size)
	{
		backgroundTrans.localScale = size;
		Vector3 mouseOverBackgroundBoxSize = mouseOverBackgroundBox.transform.localScale;
		mouseOverBackgroundBoxSize.Set(backgroundTrans.localScale.x, backgroundTrans.localScale.y, mouseOverBackgroundBox.transform.localScale.z);
	}

	public void SetMouseOverBackgroundSizeTutorial(Vector3 size)
	{
		backgroundTrans.localScale = size;

		Vector3 mouseOverBackgroundBoxSize = mouseOverBackgroundBox.transform.localScale;
		mouseOverBackgroundBoxSize.Set(backgroundTrans.localScale.x, backgroundTrans.localScale.y, mouseOverBackgroundBox.transform.localScale.z);

		// This moves the sibling CloseTutorial icon to x = the new width.
		transform.parent.gameObject.GetComponentInChildren<CloseTutorial>().SetCloseIconPlacement(backgroundTrans.localScale.x, backgroundTrans.localScale.y);
	}
}
