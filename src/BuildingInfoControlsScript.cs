/*
 * Opens one inspector panel at a time next to the mouse: building info, intel or ruins. Each Init
 * method converts the mouse position into standard-resolution units through CountResolutions,
 * destroys the previous panel through hideAllControllers, then adds a prefab as a child, places it
 * and hands it the target building. m_currentController holds the single open panel, so each new
 * panel replaces the last one.
 */
using UnityEngine;

public class BuildingInfoControlsScript : MonoBehaviour {

	public GameObject BuildingInspector;
	public GameObject IntelInspector;
	public GameObject RuinsInspector;
	private bool disableIntelButtons = false;
	/// <summary>
	/// One-shot flag set by SkipNextBuildingInfo: the next InitBuildViewControls still closes the
	/// open panel but draws nothing, then clears the flag.
	/// </summary>
	private bool skipNextBuildingButtonDraw = false;
	private int m_offset = 100;
	/// <summary>
	/// The building inspector sits 200 units right of and 150 units below the mouse.
	/// </summary>
	private int m_offsetX = 200;
	private int m_offsetY = 150;
	private float m_curPosX;
	private float m_curPosY;
	private float m_scaleHeight;
	private float m_scaleScreenHeight;
	private float m_scaleMouseX;
	private float m_scaleMouseY;
	private GameObject m_currentController;

	public void InitBuildViewControls(GameObject targetBuilding)
	{
		// Hide the another GUI elements
		CountResolutions();
		hideAllControllers();

		if(!skipNextBuildingButtonDraw){
			GameObject obj;
			obj = NGUITools.AddChild(gameObject,BuildingInspector);
			// Example with a 1920x1080 standard resolution and the mouse at the screen centre: x =
			// 960 + 200 = 1160 and y = -1080 + 540 - 150 = -690, which lies inside both clamps
			// below.
			float newX = m_scaleMouseX + m_offsetX;
			float newY = -m_scaleScreenHeight + m_scaleMouseY - m_offsetY;
			float widthScreen = Screen.width;
			// These are the same bounds BuildingInfoBox.Update enforces each frame, applied here
			// at creation; the x limit uses the real screen width.
			if(newY > -280f){
				newY = -280f;
			}
			if(newY < -885f){
				newY = -885f;
			}
			if(newX < 200f){
				newX = 200f;
			}
			if(newX > widthScreen-200f){
				newX = widthScreen-200f;
			}
			obj.transform.localPosition = new Vector3(newX,newY,-1.5f);
			obj.GetComponent<BuildingInfoBox>().InitBuildingInformation(targetBuilding);
			m_currentController = obj;
		}
		skipNextBuildingButtonDraw = false;
	}
	
	public void InitIntelViewController(GameObject targetBuilding)
	{
		// This check applies only to this overload; the overload taking a placement opens the
		// panel regardless.
		if(disableIntelButtons == false){
			// Hide the another GUI elements
			CountResolutions();
			hideAllControllers();
			
			// Create a new own GUI element
			GameObject obj;
			obj = NGUITools.AddChild(gameObject,IntelInspector);
			obj.transform.localPosition = new Vector3(m_scaleMouseX + m_offset, -m_scaleScreenHeight + m_scaleMouseY, 0);
			obj.GetComponentInChildren<SetAsTargetButtonScipt>().SetTargetBuilding(targetBuilding);
			m_currentController = obj;
		}
	}

	/// <summary>
	/// Variant for callers that supply the panel position themselves.
	/// </summary>
	public void InitIntelViewController(GameObject targetBuilding, Vector3 placement)
	{
		// Hide the another GUI elements
		CountResolutions();
		hideAllControllers();
		
		// Create a new own GUI element
		GameObject obj;
		obj = NGUITools.AddChild(gameObject,IntelInspector);
		obj.transform.localPosition = placement;
		obj.GetComponentInChildren<SetAsTargetButtonScipt>().SetTargetBuilding(targetBuilding);
		m_currentController = obj;
	}

	public void InitRuinsInspector(GameObject targetBuilding)
	{
		// Hide the another GUI elements
		CountResolutions();
		hideAllControllers();
		
		// Create a new own GUI element
		GameObject obj;
		obj = NGUITools.AddChild(gameObject,RuinsInspector);
		obj.transform.localPosition = new Vector3(m_scaleMouseX + m_offset, -m_scaleScreenHeight + m_scaleMouseY, 0);
		obj.GetComponentInChildren<ClearRuinsScript>().SetTargetBuilding(targetBuilding);
		m_currentController = obj;
	}

	private void DebugBuildingStatistics(GameObject debugBuilding){
		BaseBuilding targetScript = debugBuilding.GetComponent<BaseBuilding>();
		Debug.Log("OwnedId [ "+targetScript.OwnerNetworkId+" ] & buildingId [ "+targetScript.BuildingNetworkId+" ].");
		for(int j = 0; j < targetScript.GetPowergridList().Count; j++){
			Debug.Log("PowerGridConnection to [ "+targetScript.GetPowergridList()[j].GetComponent<BaseBuilding>().BuildingNetworkId+" ].");
		}
		Debug.Log("---");
	}
	
	public void hideAllControllers(){
		GUI_Manager.GetInstance().DestroyGUIElement(m_currentController);
	}
	
	public void SkipNextBuildingInfo(){
		skipNextBuildingButtonDraw = true;
	}
	
	/// <summary>
	/// Maps the mouse into standard-resolution units by the width and height ratios;
	/// m_scaleScreenHeight works out to the standard height. With the mouse at the top edge the
	/// panel y term -height + mouseY is 0, at the bottom it is -height.
	/// </summary>
	private void CountResolutions(){
		Vector2 screenResolution = GUI_Manager.GetInstance().GetStandardResolution();
		m_scaleHeight = (screenResolution.y/Screen.height);
		m_scaleScreenHeight = Screen.height *  m_scaleHeight;
		m_scaleMouseX = (Input.mousePosition.x/Screen.width) * screenResolution.x;
		m_scaleMouseY = (Input.mousePosition.y/Screen.height) * screenResolution.y;
	}
}
