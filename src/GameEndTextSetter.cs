/*
 * On start, copies the end-of-game text from the object tagged VictoryText into this object's
 * label, when both are found.
 */
using UnityEngine;

public class GameEndTextSetter : MonoBehaviour 
{	
	void Start () 
	{			
		GameObject gameEndObject = GameObject.FindGameObjectWithTag("VictoryText");
			if(gameEndObject != null)
			{
				VictoryText gameEndText = gameEndObject.GetComponent<VictoryText>();
				UILabel gameEndLabel = this.gameObject.GetComponent<UILabel>();
				if(gameEndLabel != null)
				{
					gameEndLabel.text = gameEndText.GameEndText;
				}
			}
	}
}
