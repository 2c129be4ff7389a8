using UnityEngine;

public class CityMoraleIcon : MonoBehaviour {
	
	// Variables
	private UISprite m_cityMoraleIcon;
	private string m_toolTip = "Your city's morale is currently: ";
	private string m_moraleState = string.Empty;
	
	// Use this for initialization
	void Awake () {
		m_cityMoraleIcon = GetComponent<UISprite>();
	}
	
	// Changes the name of the current morale icon
	public void ChangeSpriteName(string iconName, string moraleState)
	{
		m_cityMoraleIcon.spriteName = iconName;
		m_moraleState = moraleState;
	}
	
	// Tooltip for Morale icon
	void OnHover(bool hover)
	{
	   if(hover)
	   {
		  // The tooltip shows the state set by the last ChangeSpriteName, or just the prefix if it
		  // has not been set yet.
		  GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip + m_moraleState); 
	   }
	   else
	   {
		  GUI_Manager.GetInstance().GetPopSystem().CleanUp();
	   }
	}
}
