using UnityEngine;

/// <summary>
/// One side of the intelligence view: the active player's own intelligence, or the watched enemy's
/// counter-intelligence with the vision the active player has through it. The values go to the value labels
/// among this object's children, as in IntelligenceScript.
/// </summary>
public class PlayerIntelligenceScript : MonoBehaviour {

	public void InitActivePlayerIntelligence(){
		PlayerData player = GUI_Manager.GetInstance().GetCurrentPlayer();
		transform.GetComponentInChildren<IntelligenceValueScript>().SetIntelligenceValue(player.GetPlayerIntelligence());
		transform.GetComponentInChildren<CounterIntelligenceValueScript>().SetCounterIntelligenceValue(player.GetPlayerCounterIntelligence());
	}

	/// <summary>
	/// The vision is what BaseBuilding compares with a building's visibility: the viewer's intelligence minus the
	/// owner's counter-intelligence.
	/// </summary>
	public void InitNonActivePlayerIntelligence(){
		PlayerData viewer = GUI_Manager.GetInstance().GetCurrentPlayer();
		PlayerData enemy = GameManager.GetCurrentGameManager.CurrentViewManager.GetIntelViewPlayer();
		transform.GetComponentInChildren<CounterIntelligenceValueScript>().SetCounterIntelligenceValue(enemy.GetPlayerCounterIntelligence());
		transform.GetComponentInChildren<VisibilityValueScript>().SetVisibilityValue(viewer.GetPlayerIntelligence() - enemy.GetPlayerCounterIntelligence());
	}
}
