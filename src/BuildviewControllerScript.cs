/*
 * Spawns a building inspector prefab 30 units right of the mouse, using the same
 * standard-resolution mapping as BuildingInfoControlsScript; CleanUp destroys every child so
 * spawned panels can be cleared.
 */
using UnityEngine;

public class BuildviewControllerScript : MonoBehaviour {

	public GameObject BuildingInspector;
	private int offset = 30;

	public void CleanUp(){
		foreach(Transform child in transform){
			Destroy(child.gameObject);
		}
	}

	public void SetButtonContent(GameObject building){
		Vector2 screenResolution = GUI_Manager.GetInstance().GetStandardResolution();
		float scaleHeight = (screenResolution.y/Screen.height);
		float scaleScreenHeight = Screen.height *  scaleHeight;
		float scaleMouseX = (Input.mousePosition.x/Screen.width) * screenResolution.x;
		float scaleMouseY = (Input.mousePosition.y/Screen.height) * screenResolution.y;

		GameObject obj;
		obj = NGUITools.AddChild(gameObject,BuildingInspector);
		obj.transform.localPosition = new Vector3(scaleMouseX + offset, -scaleScreenHeight + scaleMouseY, 0f);
	}
}
