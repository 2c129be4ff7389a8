/*
 * Places and scales a UI object relative to a 1920x1080 reference layout. Awake records the
 * object's original position once, so every later recalculation starts from that position instead
 * of compounding. Update recalculates only when the sum of screen width and height differs from
 * the stored sum. SetCustomUIScaling adds a user size step on top of the resolution factor.
 */
using UnityEngine;

public class UIScalingScript : MonoBehaviour {

	private float scalingResolutionWidth = 1920f;
	private float scalingResolutionHeight = 1080f;
	
	private float scalingFactor;
	private float scalingFactorX;
	private float scalingFactorY;

	//	Resolution variables
	private float currentResolution;
	private float currentResolutionWidth;
	private float currentResolutionHeight;
	

	//	Scaling resolution
	private float scalingResolution;

	//	Placement related variables
	private float positionX;
	private float targetPositionX;
	private float startingPositionX;

	private float positionY;
	private float targetPositionY;
	private float startingPositionY;
	
	private float startingPositionZ;

	public bool backgroundStretch;

	/// <summary>
	/// Each UI size step adds 0.1 to the uniform scale, e.g. a size of 2 adds 0.2.
	/// </summary>
	private int m_UISize;

	private float m_UICustomScale = 0.1f;

	// Use this for initialization
	void Awake () {
		startingPositions ();
		getCurrentResolution ();
		setUIPlacementAndScaling ();
	}
	
	// Update is called once per frame
	void Update () {
		if (checkResolutionChange ()) {
			getCurrentResolution ();
			setUIPlacementAndScaling();
		}
	}

	public void SetCustomUIScaling(int UISize){
		m_UISize = UISize;
		getCurrentResolution ();
		setUIPlacementAndScaling();
	}

	//	Changes defined resolution while ingame.
	//	Use-case: Decreased visibility of UI-actors - fix via scaling down UI-actors
	public void ChangeUIResolution(){
		// Reapplies placement and scaling from the stored dimensions without reading the screen
		// again.
		currentResolution = currentResolutionHeight + currentResolutionWidth;
		setUIPlacementAndScaling ();
	}
	
	//	Check if window resolution was changed.
	private bool checkResolutionChange(){
		if (currentResolution != Screen.height + Screen.width) {
			return true;
		} else {
			return false;
		}
	}
	
	//	Stores startingPlacement of UI actor.
	private void startingPositions(){
		startingPositionX = transform.localPosition.x;
		startingPositionY = transform.localPosition.y;
		startingPositionZ = transform.localPosition.z;
	}
	
	//	Determine effective resolutions.
	private void getCurrentResolution(){
		currentResolutionHeight = Screen.height;
		currentResolutionWidth = Screen.width;
		currentResolution = currentResolutionHeight + currentResolutionWidth;
		scalingResolution = scalingResolutionHeight + scalingResolutionWidth;
	}
	
	//	Set placement of UI actor to desired location, accounting current resolution.
	private void setUIPlacementAndScaling(){
		positionX = startingPositionX / scalingResolutionWidth;
		positionY = startingPositionY / scalingResolutionHeight;
		
		// Position is proportional, e.g. a starting x of 960 on a 1280-wide screen lands at 0.5 *
		// 1280 = 640.
		targetPositionX = positionX * currentResolutionWidth;
		targetPositionY = positionY * currentResolutionHeight;
		
		// Example: at 1280x720 the factor is 2000 / 3000 = 0.667, and with m_UISize 2 it becomes
		// 0.867.
		scalingFactor = currentResolution / scalingResolution;

		scalingFactor = scalingFactor + (m_UISize * m_UICustomScale);
		
		scalingFactorX = currentResolutionWidth / scalingResolutionWidth;
		scalingFactorY = currentResolutionHeight / scalingResolutionHeight;
		
		transform.localPosition = new Vector3(targetPositionX, targetPositionY, startingPositionZ);
		
		// Stretched backgrounds scale each axis by its own ratio and ignore the custom size; other
		// objects scale the same on both axes.
		if(backgroundStretch){
			transform.localScale = new Vector3(scalingFactorX, scalingFactorY, transform.localScale.z);
		}else{
			transform.localScale = new Vector3(scalingFactor, scalingFactor, transform.localScale.z);
		}
	}
}
