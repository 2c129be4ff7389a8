/*
 * Drives the research summary widget. InitTechnologyUI places the widget for the current view,
 * reads the player's current research and science output, and then fills the progress bar, the
 * name label and the turns-left text. researchCurrent holds the points still left and researchFin
 * the total cost. With no research, both are 100 and the name is empty. GetCurrentResearchPoints
 * exposes these points to the tooltip, and ClickTrigger opens the tech tree unless the game is
 * waiting for remote players.
 */
using UnityEngine;



public class TechnologyUIScript : MonoBehaviour {

	public TechnologyBarName TechNameLabel;
	
	public UITexture TechFlavorImage;
	public UILabel TurnProgressionValue;
	
	public UISprite techIcon;
	public UISprite NewProgressBar;
	
	
	private string researchID;
	private int researchCurrent; 
	private int researchFin;
	private int m_globalScience;
	
	private bool m_hasTech = false;
	
	/// <summary>
	/// The widget sits here in every view except the tech tree, where it moves to
	/// m_techtreePosition.
	/// </summary>
	private Vector3 m_startingPosition = new Vector3(18f,-21.5f,0);
	private Vector3 m_techtreePosition = new Vector3(18f,-120f,0);
	
	public void InitTechnologyUI()
	{
		checkTechnologyUIPosition();
		getResearchInformation();
		SetTechNodeinformation();
	}
	
	private void getResearchInformation()
	{
		TechNode researchPoints = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerCurrentResearch();
		m_globalScience = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerGlobalScienceProduction();
		checkTechnologyUIPosition();
		
		if(researchPoints != null)
		{
			m_hasTech = true;
			researchID = researchPoints.name;
			researchCurrent = researchPoints.tech_research_left; 
			researchFin = researchPoints.tech_points;
			
			// Outside these two views the display is not refreshed here, but InitTechnologyUI
			// refreshes it right afterward anyway.
			if(GUI_Manager.GetInstance().CheckGameview(ViewManager.GameView.OverView) ||GUI_Manager.GetInstance().CheckGameview(ViewManager.GameView.TechTreeView))
			{
				SetTechNodeinformation();
			}
		}
		else
		{
			researchID = string.Empty;
			// Equal placeholders give a progress of 0 and avoid dividing by a zero cost.
			researchCurrent = 100; 
			researchFin = 100;
			m_hasTech = false;
		}
	}
	
	public void GetCurrentResearchPoints(ref int current, ref int needed)
	{
		// Points done are the cost minus the points left: a cost of 200 with 50 left gives current
		// 150 and needed 200.
		current = researchFin-researchCurrent;
		needed = researchFin;	
	}
	
	private bool checkIfWaitingRemotePlayerview()
	{
		bool isWaiting = false;
		
		if(GUI_Manager.GetInstance().CheckGameview(ViewManager.GameView.WaitingRemotePlayersView))
		{
			isWaiting = true;
		}
		
		return isWaiting;
	}
	
	public void checkTechnologyUIPosition()
	{
		if(GUI_Manager.GetInstance().CheckGameview(ViewManager.GameView.TechTreeView))
		{
			this.gameObject.transform.localPosition = m_techtreePosition;
		}
		else
		{
			this.gameObject.transform.localPosition = m_startingPosition;
		}
	}
	
	private void SetTechNodeinformation()
	{
		// The progress is the share of the cost that is done: (200 - 50) / 200 = 0.75.
		float researchProgress = ((float)researchFin-(float)researchCurrent)/researchFin;
		if(NewProgressBar)
		{
			// The fill maps progress 0 to 1 onto 0.2 to 0.6, so 0.75 gives 0.5.
			NewProgressBar.fillAmount = 0.2f + 0.4f*(researchProgress);
			TechNameLabel.SetCurrentResearchTechName(researchID);
			if(m_hasTech)
			{
				int roundTurns = 0;
				float remainder = 0;

				if(m_globalScience != 0)
				{
					// This works out to points left divided by science, rounded. The remainder
					// check then rounds up: 50 left at 15 science is 3.33, which rounds to 3, and
					// the remainder of 0.33 makes it 4. At 30 science, 1.67 rounds to 2 with a
					// negative remainder and stays 2.
					roundTurns = Mathf.RoundToInt((researchFin-((float)researchFin-(float)researchCurrent))/m_globalScience);
					remainder = ((float)researchFin-((float)researchFin-(float)researchCurrent))/m_globalScience-(float)roundTurns;
				}
				else
				{
					// A zero output is replaced by -1 so the division below has a nonzero divisor;
					// the field keeps -1 until it is next read from the player.
					m_globalScience = -1;
					roundTurns = Mathf.RoundToInt((researchFin-((float)researchFin-(float)researchCurrent))/m_globalScience);
					remainder = ((float)researchFin-((float)researchFin-(float)researchCurrent))/m_globalScience-(float)roundTurns;

				}
				if(remainder > 0)
				{
					roundTurns++;
				}
				
				TurnProgressionValue.text = roundTurns+" turns left";

				techIcon.alpha = 1f;
			}
			else
			{
				TurnProgressionValue.text = string.Empty;
				techIcon.alpha = 0f;
			}
		}
	}

	public void ClickTrigger()
	{
		// Clicks do nothing while the game is waiting for remote players.
		if(!checkIfWaitingRemotePlayerview())
		{
			GameManager.GetCurrentGameManager.CurrentViewManager.MoveToState(ViewManager.GameView.TechTreeView);
		}
	}
	
}
