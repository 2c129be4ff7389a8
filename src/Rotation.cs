/*
 * Spins the object about the up direction captured at Start, at RotationSpeed degrees per second.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
	public float RotationSpeed;
	
	private Vector3 m_rotationAxis;

	void Start ()
	{
		m_rotationAxis = gameObject.transform.up;
	}
	
	void Update ()
	{
		transform.Rotate(m_rotationAxis, RotationSpeed * Time.deltaTime);
	}
}
