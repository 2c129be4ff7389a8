/*
 * Formats an integer onto the attached UILabel. Positive values get a leading plus, while zero and
 * negatives print unchanged. When myYield is set, positive values are tinted green and the rest
 * orange.
 */
using UnityEngine;

public class BuildingButtonValueScript : MonoBehaviour {

    public bool materialCost;
    public bool energyCost;
    public bool myYield;
    public bool UseCost;
    private UILabel m_buildingvalue;

    /// <summary>
    /// The label is cached in Awake so SetValue works when other scripts call it from their Start.
    /// </summary>
    void Awake(){
	    m_buildingvalue = GetComponent<UILabel>();    
    }

    public void IsUseCost() {
        UseCost = true;
    }
	
	public void SetValue(int value) {

            if(value > 0) {
                m_buildingvalue.text = "+" + value.ToString();
                if(myYield) {
                    m_buildingvalue.color = new Color((96.0f/255.0f), (217.0f/255.0f), 64.0f/255.0f);
                }
            }
            else {
                m_buildingvalue.text = value.ToString();
                if(myYield) {
                    m_buildingvalue.color = new Color((255.0f/255.0f), (155.0f/255.0f), 5.0f/255.0f);
                }
            }
	}
}
