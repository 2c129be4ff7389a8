/*
 * Switches one population slot between a light sprite for full and a dark one for empty.
 */
using UnityEngine;

public class PopulationSlotIcon : MonoBehaviour {

    private string emptyState = "populationline_population_dark";
    private string fullState = "populationline_population_light";

    private UISprite populationIcon;

	// Use this for initialization
	void Awake () {
        // Cached in Awake, which runs when the slot is instantiated and so before CityPopulation
        // sets its state.
        populationIcon = gameObject.GetComponent<UISprite>();
	}
	
	public void SetCityPopulationSlotState(bool state)
    {
        if(state)
        {
            populationIcon.spriteName = fullState;
        }
        else
        {
            populationIcon.spriteName = emptyState;
        }
    }
}
