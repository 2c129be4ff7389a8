/*
 * Spins its game object about its local Y axis each frame, by RotationSpeed times
 * RotationDirection degrees per second.
 */
using UnityEngine;

public class PlanetCloudScript : MonoBehaviour
{
	
	public float RotationSpeed = 1.0f; 	
	public int RotationDirection = 1;
	
	// Use this for initialization
	private void Start ()
	{
		
	}
	
	
	private void Update () 	
	{
		this.gameObject.transform.Rotate(0,RotationSpeed*RotationDirection*Time.deltaTime,0);
	}	
}
