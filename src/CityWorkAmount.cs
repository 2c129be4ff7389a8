/*
 * Shows the city's work per turn on a label and shows a tooltip with that value while hovered.
 */
using UnityEngine;

public class CityWorkAmount : MonoBehaviour 
{

	UILabel m_cityWorkAmount;
	/// <summary>
	/// This is null until SetCityWorkAmount runs. The concatenation then yields only the fixed
	/// sentence.
	/// </summary>
	string m_workAmount;

	string m_toolTip = "Your city produces this amount of work towards city projects per turn: ";


	void Awake()
	{
		m_cityWorkAmount = GetComponent<UILabel>();
	}

	public void SetCityWorkAmount(string text)
	{
		m_cityWorkAmount.text = text;
		m_workAmount = text;
	}
	
	void OnHover (bool hover)
	{
		if(hover)
		{
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip+m_workAmount);
		}
		else
		{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
