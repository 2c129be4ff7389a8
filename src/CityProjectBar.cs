/*
 * Shows how much of the ongoing project's production cost is done by stretching the slider
 * foreground's x scale. InitProjectBar takes the slot's remaining amount and the project's build
 * cost, and the fraction is clamped before scaling.
 */
using UnityEngine;

public class CityProjectBar : MonoBehaviour {

	// Variables
	private UISlider m_cityProjectBar;
	private float m_maxWidth;
	private int m_projectCurrent;
	private int m_projectMax;

	
	// Use this for initialization
	void Awake () {
		m_cityProjectBar = GetComponent<UISlider>();
        // The starting x scale is kept as the full-bar width that fractions are applied to.
        m_maxWidth = m_cityProjectBar.foreground.localScale.x;
	}
	
	// Inits the project bar
	public void InitProjectBar(CityProjectSlot cityprojectSlot)
	{
        m_projectCurrent = cityprojectSlot.amountLeftToProduce;
        m_projectMax = cityprojectSlot.project.Production_cost_build;
		// Fraction produced so far: cost 200 with 50 left gives (200 - 50) / 200 = 0.75; with
		// nothing produced yet it is 0 and is clamped to 0.01 below.
		float currentValue = (((float)m_projectMax - (float)m_projectCurrent) / (float)m_projectMax);
		updateProjectBar(currentValue);
        Debug.Log("amount left to produce is: " + m_projectCurrent);
	}

    // Change the visibility of the gameObject
    public void SetProjectBarVisibility(bool state)
    {
        // Hides or shows the whole bar object rather than changing its width.
        NGUITools.SetActiveSelf(this.gameObject, state);
    }
	
	// Updates the project bar
	private void updateProjectBar(float current)
	{
		if(current <= 0)
		    current = 0.01f;
		
		if(current >= 1)
		    current = 1;
		
		m_cityProjectBar.foreground.localScale = 
		    new Vector3(m_maxWidth * current, m_cityProjectBar.foreground.localScale.y, m_cityProjectBar.foreground.localScale.z);
	}
}
