/*
 * Caches the UILabel on the same object in Awake and writes a requirement number into it as text.
 */
using UnityEngine;

public class TechReqValueScript : MonoBehaviour {

	#region REFERENCES

	private UILabel techReqValueLabel;

	#endregion

	void Awake(){
		techReqValueLabel = GetComponent<UILabel>();
	}

	public void SetTechReqValue(int reqValue){
		techReqValueLabel.text = reqValue.ToString();
	}



}
