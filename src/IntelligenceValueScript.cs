/*
 * Shows a whole-number intelligence value on its own label, with "Intelligence: " in front.
 */
using UnityEngine;

public class IntelligenceValueScript : MonoBehaviour {

	private UILabel intelligenceValue;
	
	void Awake () {
		intelligenceValue = GetComponent<UILabel>();
	}

	public void SetIntelligenceValue(int intValue){
		intelligenceValue.text = "Intelligence: " + intValue.ToString(); 
	}
}
