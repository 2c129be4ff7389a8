/*
 * Registers its game object with GUI_Manager at start, and shows or hides its direct children on
 * request.
 */
using UnityEngine;

public class AddPanelToManagerScript : MonoBehaviour {

	void Start () {
		GUI_Manager.AddToUIManagerList (gameObject);

	}

	public void ShowUIElement(bool visibility){
		foreach (Transform child in transform){
			child.gameObject.SetActive(visibility);
		}
		NGUITools.Broadcast("Refresh");
	}
}
