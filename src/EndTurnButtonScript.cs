using UnityEngine;

/// <summary>
/// Ends the current player's turn, first reminding the player once if no research goal is chosen.
/// </summary>
public class EndTurnButtonScript : MonoBehaviour 
{
	private string m_toolTip01 = "Ends turn and switches to the next player.";
	private string m_toolTip02 = "Ends turn and goes to the Action View.";
	private string m_currentToolTip = string.Empty;
	// Next player
	private string m_nextPlayer = "Next player";
	// End turn
	private string m_endTurn = "End turn";

	// Checks for conducted navigation, once per turn
	private bool m_techReminder = true;

	/// <summary>
	/// Updates the end turn button text.
	/// </summary>
	public void UpdateEndTurnButtonText(bool lastPlayer)
	{
		// The button is hidden after a click and shown again here when the next turn's text is
		// set.
		gameObject.SetActive(true);
		if(lastPlayer)
		{
			m_currentToolTip = m_toolTip02;
			gameObject.GetComponentInChildren<UILabel>().text = m_endTurn;
		}
		else
		{
			m_currentToolTip = m_toolTip01;
			gameObject.GetComponentInChildren<UILabel>().text = m_nextPlayer;
		}
	}

	/// <summary>
	/// Ons the hover.
	/// </summary>
	/// <param name='hover'>
	/// Hover.
	/// </param>
	private void OnHover(bool hover)
	{
		// Do something when in view...
		if(hover)
		{
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_currentToolTip);
		}
		// ...stop doing it
		else
		{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}

	/// <summary>
	/// Handles what happens on clicking
	/// </summary>
	private void OnClick()
	{
		// The first click warns only when there are techs left to research; a second click ends
		// the turn anyway.
		if(GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerResearchGoal() == null && m_techReminder && GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetUnResearchedTechs() > 0)
		{
			GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage, "No technology research selected.", 3.0f);
			SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.prompt_insfenergy);
			m_techReminder = false;
		}
		else
		{
			SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.hud_endturn);
			gameObject.SetActive(false);
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
			// Order matters: the turn end message and player sync go out before the turn switches
			// to the next player.
			GameManager.GetCurrentGameManager.NetworkSendChatMessage("player_turn_end", true);
			
			// Clean targeting variables
			GameManager.GetCurrentGameManager.GetTargeting().cleanUpWeaponValues();
			
			GameManager.GetCurrentGameManager.NetworkSyncPlayerData(GUI_Manager.GetInstance().GetCurrentPlayer());
			GameManager.GetCurrentGameManager.SwitchPlayerTurn();

			m_techReminder = true;
		}
	}
}
