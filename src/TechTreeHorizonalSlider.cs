/*
 * Tracks a horizontal UISlider. Awake caches the slider, records its starting value and gives the
 * object a widget collider, and OnSliderChange keeps currentValue in step when the slider reports
 * a change.
 */
using UnityEngine;

public class TechTreeHorizonalSlider : MonoBehaviour {
	#region REFERENCES

	public GameObject m_techTreeUI;
	private UISlider techTreeSlider;

	private float currentValue;
	#endregion

	#region INITIALIZE

	// METHODS
	private void Awake(){
		techTreeSlider = GetComponent<UISlider>();
		currentValue = techTreeSlider.sliderValue;

		NGUITools.AddWidgetCollider(gameObject);
	}

	public void ResetSliderValue(){
		currentValue = 0;
		techTreeSlider.sliderValue = currentValue;
	}

	public void InitTechTreeSlider(GameObject techTreeUI){
		m_techTreeUI = techTreeUI;
		NGUITools.AddWidgetCollider(gameObject);
	}

	private void OnSliderChange(){

		// HORIZONTAL
		currentValue = techTreeSlider.sliderValue;
	}
	#endregion

}
