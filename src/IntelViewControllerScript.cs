/*
 * Spawns the intel panel 30 units right of the mouse using the standard-resolution mouse mapping,
 * then passes the building to the panel's SetAsTargetButtonScipt child. CleanUp destroys every
 * spawned child.
 */
using UnityEngine;

public class IntelViewControllerScript : MonoBehaviour {
	
	public GameObject IntelviewController;
	private int m_offset = 30;
	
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
		obj = NGUITools.AddChild(gameObject,IntelviewController);
		obj.transform.localPosition = new Vector3(scaleMouseX + m_offset, -scaleScreenHeight + scaleMouseY, 0f);
		// GetComponentInChildren searches the new panel, so the prefab must contain that component
		// or this line throws.
		obj.GetComponentInChildren<SetAsTargetButtonScipt>().SetTargetBuilding(building);
	}
}
