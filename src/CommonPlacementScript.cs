/*
 * Slides the object horizontally by a placement value. Past a trigger point it also shifts y in
 * proportion to the overshoot, and near the end x is capped at a maximum.
 */
using UnityEngine;

public class CommonPlacementScript : MonoBehaviour {

	public bool OffsetTop;

	private	float m_triggerRange = 660;
	private float m_maxMovementRange = 705;
	private float m_offset = 13;

	private float m_startingPlacement = 10;

	void Start(){
		if (OffsetTop == false) {
			// Flipping the sign once, at start, makes the y shift go downward instead of upward.
			m_offset = -m_offset;
		}
	}

	/// <summary>
	/// Example with OffsetTop set: 500 gives x 510 and y 0; 680 gives x 690 and y 2.6; 700 hits the
	/// 705 cap with y 5.2.
	/// </summary>
	public void ExpirementalPlacement (float placement) {

		if(placement < m_triggerRange){
			gameObject.transform.localPosition = new Vector3 (placement + m_startingPlacement, 0, gameObject.transform.localPosition.z);
		} else if(placement + m_startingPlacement >= m_maxMovementRange){
			gameObject.transform.localPosition = new Vector3 (m_maxMovementRange, 0 + (m_offset * (placement - m_triggerRange) / 100), gameObject.transform.localPosition.z);
		} else {
			gameObject.transform.localPosition = new Vector3 (placement + m_startingPlacement, 0 + (m_offset * (placement - m_triggerRange) / 100), gameObject.transform.localPosition.z);
		}
	}
}
