/*
 * Sets the Background sprite's width to the standard resolution width at start and keeps its
 * height.
 */
using UnityEngine;

public class TechTreeHorizontalScrollBar : MonoBehaviour {
	
	#region VARIABLES
	public UISprite Background;

	#endregion

	private void Start () {
		Vector2 standardResolution = GUI_Manager.GetInstance().GetStandardResolution();
		// Screen.width cancels out: a standard width of 1920 on a 1280 screen gives 1.5, then
		// 1920.
		float scales = standardResolution.x / Screen.width;
		float maximumWidth = Screen.width * scales;

		Background.transform.localScale = new Vector3(maximumWidth,Background.transform.localScale.y,0);
	}
}
