using UnityEngine;

public class CityPopulationAmount : MonoBehaviour {

	// Variables
	private UILabel m_cityPopulationAmount;
	private string m_toolTip = "Your city current population amount is ";
	private string m_populationAmount = string.Empty;
	
	// Use this for initialization
	void Awake () {
		m_cityPopulationAmount = GetComponent<UILabel>();
	}
	
	// Sets the population amount to label
	public void SetPopulationAmount(string text)
	{
		m_cityPopulationAmount.text = text;
		m_populationAmount = text;
		// The collider is added once text exists so the label can receive hover events for its
		// tooltip.
		NGUITools.AddWidgetCollider(gameObject);
	}
	
	// Tooltip of the population amount
	void OnHover(bool hover)
	{
	   if(hover)
	   {
		  GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip + m_populationAmount); 
	   }
	   else
	   {
		  GUI_Manager.GetInstance().GetPopSystem().CleanUp();
	   }
	}
}
