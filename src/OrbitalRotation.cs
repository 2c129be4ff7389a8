/*
 * Moves the object around the target's position about the world up axis at OrbitingSpeed degrees
 * per second.
 */
using UnityEngine;

public class OrbitalRotation : MonoBehaviour
{
	public GameObject ObjectToOrbitAround;
	public float OrbitingSpeed;
	
	private Vector3 m_orbitingAxis;
	
	
	void Start()
	{
		m_orbitingAxis = new Vector3(0, 1f, 0);	
	}
	
	void Update()
	{
		// The target is read each frame, so the orbit follows the target if it moves.
		transform.RotateAround(ObjectToOrbitAround.transform.position, m_orbitingAxis, OrbitingSpeed * Time.deltaTime);		
	}
}
