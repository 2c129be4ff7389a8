/*
 * Sets the targeting sentence on its label, then resizes the background box, found under the
 * label's parent, to fit the text plus its borders and padding.
 */
using UnityEngine;

public class IntelligenceTargetingScript : MonoBehaviour {

	UILabel m_targetingText;

	IntelligenceTargetingBG m_targetingBG;

	void Awake () {
		m_targetingText = GetComponent<UILabel>();
		m_targetingBG = transform.parent.gameObject.GetComponentInChildren<IntelligenceTargetingBG>();
	}

	// set text and size of background box
	public void SetIntelligenceTargetingText(string weaponName){
		m_targetingText.text = "You can target your " + weaponName + " accurately to target planet";

		Vector3 textureBGScaling = m_targetingText.transform.localScale;
		
		Transform targetBG = m_targetingText.transform;
		Vector3 targetBGLocalPos = targetBG.localPosition;
		Vector3 targetBGLocalScale = targetBG.localScale;
		
		textureBGScaling = m_targetingText.relativeSize;
		textureBGScaling.x *= targetBGLocalScale.x;
		textureBGScaling.y *= targetBGLocalScale.y;
		// Width is the scaled text width, plus both side borders, plus twice the label's offset
		// past the left border; e.g. text 200, borders 8 and 8, x 12 gives 200 + 16 + 8 = 224.
		textureBGScaling.x += m_targetingBG.GetBorderX() + m_targetingBG.GetBorderZ() + (targetBGLocalPos.x - m_targetingBG.GetBorderX()) * 2;
		// The y offset is negated because the label sits below the origin, so a y of -12 adds the
		// same padding of 8.
		textureBGScaling.y += m_targetingBG.GetBorderY() + m_targetingBG.GetBorderW() + (-targetBGLocalPos.y - m_targetingBG.GetBorderY()) * 2;
		textureBGScaling.z = 1f;
		m_targetingBG.SetIntelTargetingBackgroundSize (textureBGScaling);
	}
}
