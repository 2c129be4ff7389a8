/*
 * Reports the border widths and scale-based size of a sliced background sprite, and resizes it so
 * the targeting text fits inside.
 */
using UnityEngine;

public class IntelligenceTargetingBG : MonoBehaviour {

	UISlicedSprite m_intelligenceBGBox;

	Transform backgroundTrans;

	void Awake () {
		m_intelligenceBGBox = GetComponent<UISlicedSprite>();
		backgroundTrans = m_intelligenceBGBox.transform;
	}

	/// <summary>
	/// Returns one component of the sprite's border vector; the Y, Z and W getters return the
	/// others the same way.
	/// </summary>
	public float GetBorderX(){
		return (m_intelligenceBGBox.border.x);
	}
	
	public float GetBorderY(){
		return (m_intelligenceBGBox.border.y);
	}
	
	public float GetBorderZ(){
		return (m_intelligenceBGBox.border.z);
	}
	
	public float GetBorderW(){
		return (m_intelligenceBGBox.border.w);
	}

	/// <summary>
	/// Width and height are read from the transform's local scale, which
	/// SetIntelTargetingBackgroundSize also writes.
	/// </summary>
	public float GetbackgroundWidth(){
		return (transform.localScale.x);
	}

	public float GetBackgroundHeight(){
		return (transform.localScale.y);
	}

	public void SetIntelTargetingBackgroundSize(Vector3 size){
		backgroundTrans.localScale = size;
		m_intelligenceBGBox.transform.localScale.Set (backgroundTrans.localScale.x, backgroundTrans.localScale.y, m_intelligenceBGBox.transform.localScale.z);
	}
}
