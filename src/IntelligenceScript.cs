/*
 * Fills the intelligence panel with the current player's intelligence, counterintelligence and
 * vision against the watched enemy. InitIntelligenceview first reads these values from GUI_Manager
 * and the view manager into fields, then pushes them to value scripts on this object or its
 * children, so the read must come before the write. Hovering the panel shows a tooltip that
 * explains the numbers.
 */
using UnityEngine;

public class IntelligenceScript : MonoBehaviour {

	private int m_activePlayerIntelligence;
	private int m_activePlayerCounterIntelligence;
	
	/// <summary>
	/// Despite its name, this field holds the vision value, not a counterintelligence figure.
	/// </summary>
	private int m_nonActivePlayerCounterIntelligence;

	private string m_toolTip00 = "Your total Intel Points (Intelligence - Enemy's Counterintelligence)\ndetermines how much you can see of the enemy planet.";

	// sets default values
	void Awake () {
		m_activePlayerIntelligence = 0;
		m_activePlayerCounterIntelligence = 0;
		m_nonActivePlayerCounterIntelligence = 0;
	}

	// starts intel ui update
	public void InitIntelligenceview () {
		getIntelligenceValues ();
		setIntelligenceValues ();
	}

	// get values to be shows
	private void getIntelligenceValues () {
		// active player
		if (GUI_Manager.GetInstance ().GetCurrentPlayer () != null) {
			m_activePlayerIntelligence = GUI_Manager.GetInstance ().GetCurrentPlayer ().GetPlayerIntelligence ();
			m_activePlayerCounterIntelligence = GUI_Manager.GetInstance ().GetCurrentPlayer ().GetPlayerCounterIntelligence ();

			// Vision shows the player's own intelligence minus the watched enemy's counterintelligence,
			// clamped at zero, e.g. 130 against 100 gives 30 and 80 against 100 gives 0.
			m_nonActivePlayerCounterIntelligence = m_activePlayerIntelligence - GameManager.GetCurrentGameManager.CurrentViewManager.GetIntelViewPlayer ().GetPlayerCounterIntelligence ();
			if (m_nonActivePlayerCounterIntelligence < 0) {
				m_nonActivePlayerCounterIntelligence = 0;
			}

		} else {
			// With no current player all three values become -1, and the labels show that number
			// as it is.
			m_activePlayerIntelligence = -1;
			m_activePlayerCounterIntelligence = -1;
			m_nonActivePlayerCounterIntelligence = -1;
			Debug.Log ("IntelligenceUI: No players currently active");
		}
	}

	// set values on UI
	private void setIntelligenceValues () {
		// Each lookup takes the first matching script on this object or its children, so one of
		// each value script is expected below it.
		transform.GetComponentInChildren<IntelligenceValueScript> ().SetIntelligenceValue (m_activePlayerIntelligence);
		transform.GetComponentInChildren<CounterIntelligenceValueScript> ().SetCounterIntelligenceValue (m_activePlayerCounterIntelligence);
		transform.GetComponentInChildren<VisibilityValueScript> ().SetVisibilityValue (m_nonActivePlayerCounterIntelligence);
	}

	// on mouseover tooltip
	void OnHover(bool hover)
	{
		if (hover){
			GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_toolTip00);
		}else{
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}
}
