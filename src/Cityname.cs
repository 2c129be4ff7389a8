/*
 * Shows the city's name on a label, with a fixed tooltip on hover.
 */
using UnityEngine;

public class Cityname : MonoBehaviour 
{

	UILabel m_cityName;

	string m_toolTip = "This is this city's name";

	void Awake()
	{
		m_cityName = GetComponent<UILabel>();
	}

	public void SetCityName(string text)
	{
		m_cityName.text = text;
		// The collider is added only when a name is set, so the label can receive the OnHover
		// events below.
		NGUITools.AddWidgetCollider(gameObject);


	}
	
	void OnHover (bool hover)
	{
		if(hover)
		{
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip);
		}
		else
		{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
