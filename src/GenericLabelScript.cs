/*
 * Caches the label on its own game object and lets callers set its text and alpha.
 */
using UnityEngine;

public class GenericLabelScript : MonoBehaviour {

	private UILabel GenericLabelText;

	void Awake () {
		GenericLabelText = GetComponent<UILabel>();
	}

	public void SetLabelText(string text){
		GenericLabelText.text = text; 
	}

	public void ChangeLabelAlpha(float alpha){
		GenericLabelText.alpha = alpha;
	}
}
