/*
 * Holds the parent object for the tech node buttons, and in Start sets the panel's clip area to
 * the standard resolution.
 */
using UnityEngine;

public class TechnologyTree : MonoBehaviour {

	public GameObject TechnologyParent;

	public GameObject GetTechnologyParent(){

		return TechnologyParent;
	}

	void Start () {
		float xRes = GUI_Manager.GetInstance ().GetStandardResolution ().x;
		float yRes = GUI_Manager.GetInstance ().GetStandardResolution ().y;
		float xOffset = xRes / 2;
		float yOffset = yRes / 2;
		// The centre is offset by half the resolution: 1920x1080 gives centre (960, -540) and size
		// 1920x1080, so the clip area spans right and down from the panel's origin.
		this.gameObject.GetComponent<UIPanel> ().clipRange = new Vector4 (xOffset, -yOffset, xRes, yRes);
	}

}
