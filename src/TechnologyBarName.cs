/*
 * Shows the name of the technology in research on this object's UILabel and gives a hover tooltip.
 * An empty name stands for no research.
 */
using UnityEngine;

public class TechnologyBarName : MonoBehaviour {
	
	private UILabel technologyName;
	private string m_currentTechName;
	private string m_emptyString = string.Empty;
	
	void Awake () 
	{
		technologyName = GetComponent<UILabel>();
	}
	
	public void SetCurrentResearchTechName(string techName)
	{
		// OnHover reads this stored name, so this method must be called before the first hover.
		m_currentTechName = techName;
		if(techName.Equals(m_emptyString))
		{
			technologyName.text = "No technology in research";
		}
		else
		{
			technologyName.text = techName;
		}
	}
	
	void OnHover(bool hover)
	{
		 
		if (hover)
		{
			if(m_currentTechName.Equals(m_emptyString))
			{
				GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger("Choose a technology research from the tech tree.");
			}
			else
			{
				GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger("You are currently researching "+m_currentTechName+".");
			}
		}
		else
		{
				GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
		
	}
}
