/*
 * Holds end-of-game text on an object kept across scene loads.
 */
using UnityEngine;

public class VictoryText : MonoBehaviour {

	public string GameEndText;

	void Awake ( ) {
		DontDestroyOnLoad(this.gameObject);
	}
}
