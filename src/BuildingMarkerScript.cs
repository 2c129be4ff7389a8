using UnityEngine;

/// <summary>
/// Empty marker behaviour with no logic.
/// </summary>
public class BuildingMarkerScript : MonoBehaviour {

	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
