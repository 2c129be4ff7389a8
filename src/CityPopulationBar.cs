/*
 * Shows a city's population as a fraction of its maximum by stretching the slider foreground's x
 * scale. Awake records the full width, and InitPopulationBar scales it by population over maximum.
 * It also forwards the opened project slot count to a child tooltip.
 */
using UnityEngine;

public class CityPopulationBar : MonoBehaviour {
	
	
	// Variables
	private UISlider m_cityPopulationBar;
	private float m_maxWidth;
	private int m_populationCurrent;
	private int m_populationMax;
	
	
	// Use this for initialization
	void Awake () {
		m_cityPopulationBar = GetComponent<UISlider>();
        // The starting x scale is taken as the full width; every later width is a fraction of it.
        m_maxWidth = m_cityPopulationBar.foreground.localScale.x;
	}

    public void SetToolTipAmount(int projectslotAmount)
    {
        gameObject.GetComponentInChildren<CityPopulationBarToolTip>().SetOpenedProjectSlotNumberToToolTip(projectslotAmount);
    }
	
	// Inits the population bar
	public void InitPopulationBar(GameObject city)
	{
		m_populationCurrent = city.GetComponent<BaseBuilding>().Population;
		m_populationMax = city.GetComponent<BaseBuilding>().Population_Max;
		// Example: population 30 with maximum 60 gives 0.5, so the bar is half its full width.
		float currentValue = ((float)m_populationCurrent / (float)m_populationMax);
		updatePopulationBar(currentValue);
	}
	
	// Updates the population bar
	private void updatePopulationBar(float current)
	{
		// Clamping to the range 0.01 to 1 keeps a sliver of bar at zero population and stops an
		// overfull city from growing the bar past its full width.
		if(current <= 0)
		    current = 0.01f;
		
		if(current >= 1)
		    current = 1;
        
		m_cityPopulationBar.foreground.localScale = 
		    new Vector3(m_maxWidth * current, m_cityPopulationBar.foreground.localScale.y, m_cityPopulationBar.foreground.localScale.z);
	}
}
