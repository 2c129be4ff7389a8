/*
 * Shows the active project's name on this object's UILabel, with fallback text when the name is
 * empty.
 */
using UnityEngine;

public class CityProjectInfo : MonoBehaviour 
{

	UILabel m_cityProjectInfo;

	void Awake () 
	{
		m_cityProjectInfo = GetComponent<UILabel>();
	}

	public void SetProjectInfo(string text)
	{
		// Only the empty string is replaced. A null is passed through unchanged.
		if(text == string.Empty)
		{
			text = "There isn't currently any project active";
		}
		m_cityProjectInfo.text = text;
	}
}
