/*
 * Sets text, colour and alpha on this object's UILabel. With DebugMode off, Start makes the label
 * fully transparent.
 */
using UnityEngine;

public class BuildingIdDebugUpdater : MonoBehaviour {

	public bool DebugMode = true;
	// Use this for initialization
	void Start () {
		if (!DebugMode) {
			this.gameObject.GetComponent<UILabel>().alpha = 0;
		}
	}
		
	public void SetBuildingDebugId(string id){
		gameObject.GetComponent<UILabel> ().text = id;
	}
	public void Setvisibility(float amount){
		this.gameObject.GetComponent<UILabel> ().alpha = amount;
	}
	public void SetColor(Color color){
		gameObject.GetComponent<UILabel> ().color = color;
	}
}
