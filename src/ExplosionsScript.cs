using UnityEngine;

/****
 * Script for Explosions.
 ***/

public class ExplosionsScript : MonoBehaviour {

	// Rate at which the light fades
	public float LightingFadeTime = 2.5f; 
	
	/// <summary>
	/// Shrinks the light range by a fixed amount every physics step, so a fade time of 2.5 removes
	/// 2.5 units of range per step regardless of frame rate.
	/// </summary>
	void FixedUpdate () {
		gameObject.GetComponent<Light>().range -= LightingFadeTime;
	}
}
