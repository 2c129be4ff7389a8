/*
 * Sets tooltip text and sizes the sibling background to fit it. The width is the label's relative
 * size times its scale, plus both side borders, plus twice the label's inset beyond the left
 * border. Height is computed the same way using the downward y offset. The tutorial variant also
 * moves the close icon.
 */
using UnityEngine;

public class mouseOverContent : MonoBehaviour
{
	UILabel mouseOverContentLabel;
	MouseOverBackground mouseOverbg;

	void Awake()
	{
		mouseOverContentLabel = GetComponent<UILabel>();
		// The background is looked up among the parent's children, so the label and background
		// must be siblings.
		mouseOverbg = transform.parent.gameObject.GetComponentInChildren<MouseOverBackground>();
	}
	
	public void SetMouseOverContent(string content)
	{
		mouseOverContentLabel.text = content;

		Vector3 bgSize = mouseOverContentLabel.transform.localScale;
		
		Transform contentTransform = mouseOverContentLabel.transform;
		Vector3 localPosition = contentTransform.localPosition;
		Vector3 contentScale = contentTransform.localScale;
		bgSize = mouseOverContentLabel.relativeSize;

		bgSize.x *= contentScale.x;
		bgSize.y *= contentScale.y;
		// For example, relative width 10 at scale 20 gives 200. Borders of 8 and 8 with label x =
		// 12 add 8 + 8 + (12 - 8) * 2, for 224.
		bgSize.x += mouseOverbg.GetBorderX() + mouseOverbg.GetBorderZ()+ (localPosition.x-mouseOverbg.GetBorderX())*2;
		// The label sits below its parent's origin, so its y is negated to get a positive inset.
		bgSize.y += mouseOverbg.GetBorderY() + mouseOverbg.GetBorderW()+ (-localPosition.y-mouseOverbg.GetBorderY())*2;
		// Depth scale is fixed at 1.
		bgSize.z = 1;
		
		mouseOverbg.SetMouseOverBackgroundSize(bgSize);	
	}

	public void SetMouseOverContentTutorial(string content)
	{
		mouseOverContentLabel.text = content;

		Vector3 bgSize = mouseOverContentLabel.transform.localScale;
		
		Transform contentTransform = mouseOverContentLabel.transform;
		Vector3 localPosition = contentTransform.localPosition;
		Vector3 contentScale = contentTransform.localScale;
		bgSize = mouseOverContentLabel.relativeSize;
		
		bgSize.x *= contentScale.x;
		bgSize.y *= contentScale.y;
		bgSize.x += mouseOverbg.GetBorderX() + mouseOverbg.GetBorderZ()+ (localPosition.x-mouseOverbg.GetBorderX())*2;
		bgSize.y += mouseOverbg.GetBorderY() + mouseOverbg.GetBorderW()+ (-localPosition.y-mouseOverbg.GetBorderY())*2;
		bgSize.z = 1;
		
		// This sizes the background exactly as SetMouseOverContent does, then places the tutorial
		// close icon at the new width.
		mouseOverbg.SetMouseOverBackgroundSizeTutorial(bgSize);	
	}
}
