/*
 * Shows the city's science per turn on a label and shows a tooltip with that value while hovered.
 */
using UnityEngine;

public class CityScienceAmount : MonoBehaviour 
{
	UILabel m_cityScienceAmount;

	string m_toolTip = "Your city produces this amount of science per turn toward your technology research: ";
	/// <summary>
	/// Kept separately for the tooltip. It stays empty until SetScienceAmount is called.
	/// </summary>
	string m_scienceAmount = string.Empty;

	void Awake()
	{
		m_cityScienceAmount = GetComponent<UILabel>();
	}

	public void SetScienceAmount(string text)
	{
		m_cityScienceAmount.text = text;
		m_scienceAmount = text;
	}
	
	void OnHover (bool hover)
	{
		if(hover)
		{
			// The tooltip is the fixed sentence followed by the last value set.
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip+m_scienceAmount);
		}
		else
		{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
