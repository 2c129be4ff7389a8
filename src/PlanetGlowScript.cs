using UnityEngine;

public class PlanetGlowScript : MonoBehaviour
{
	private Transform m_CameraTransform;
	
	// Use this for initialization
	private void Start ()
	{
		// The main camera is looked up once. If another camera becomes main later, the glow keeps
		// facing the old one.
		m_CameraTransform = Camera.main.transform;
	}
	
	// Update is called once per frame
	private void Update () 
	{
		this.gameObject.transform.LookAt(m_CameraTransform);
		// This runs after LookAt, adding a 90 degree roll about the facing axis every frame.
		// Because LookAt resets the rotation first, the roll never builds up.
		this.gameObject.transform.Rotate(0,0,90);
	}
}
