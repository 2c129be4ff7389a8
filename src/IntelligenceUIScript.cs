/*
 * Refreshes the player and enemy intelligence panels after removing earlier mouse-over labels.
 * Init2ndStageTargetingIntelview only stores a flag and a weapon name. The next InitIntelview then
 * also posts a three-second "Choose target" info message and clears the flag, so the message
 * appears once per request.
 */
using UnityEngine;


public class IntelligenceUIScript : MonoBehaviour {

	public GameObject IntelligenceTargeting;
	
	public PlayerIntelligenceScript PlayerIntelligence;
	public PlayerIntelligenceScript EnemyIntelligence;

	private bool intelligenceTargeting;

	private string targetingWeaponName = string.Empty;

	public void InitIntelview(){
		removeOldIntelLabel ();

		PlayerIntelligence.InitActivePlayerIntelligence ();
		EnemyIntelligence.InitNonActivePlayerIntelligence ();

		if(intelligenceTargeting){
			PlayerIntelligence.InitActivePlayerIntelligence ();
			EnemyIntelligence.InitNonActivePlayerIntelligence ();
			createIntelligenceTargetingText (targetingWeaponName);
			intelligenceTargeting = false;
		}
	}

	// used for scripts that is attached to bass game object
	public IntelligenceUIScript GetIntelligenceUI(){
		return gameObject.GetComponent<IntelligenceUIScript>();
	}

	// uses text to show that enemy planet can be targeted
	public void Init2ndStageTargetingIntelview(string weaponID){
		intelligenceTargeting = true;
		targetingWeaponName = weaponID;
	}

	void createIntelligenceTargetingText (string weaponName){
		GUI_Manager.GetInstance ().GetMessageSystem ().InitMessageSystemMessage (MessageSystem.MessageSystemTypes.infomessage, "Choose target", 3.0f);
	}

	private void removeOldIntelLabel(){
		try{
			// Only direct children are checked, but a child is removed if it or any of its
			// descendants carries a MouseOverTextBox.
			foreach (Transform child in transform){
				if (child.GetComponentInChildren<MouseOverTextBox>()){
					Destroy (child.gameObject);
				}
			}
		} catch{
			Debug.LogError("Something went wrong Destroing old intelLabel");
		}
	}
}
