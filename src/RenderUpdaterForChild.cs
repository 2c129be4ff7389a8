using UnityEngine;

/// <summary>
/// This class is only used to make parent mesh renderers controlled by the renderer added to the child
/// object.
/// </summary>
public class RenderUpdaterForChild : MonoBehaviour
{
	public float updateInterval = 1.0F;
	float _time;
	MeshRenderer _parent;
	bool _enabled;

	void Awake()
	{
		//if we have parents AND it is a child THEN search for parent components.
		if (transform.parent != null && transform.parent.gameObject.GetComponent<MeshRenderer>() != null && GetComponent<MeshRenderer>() != null)
		{
			// Both this object and its parent must have a MeshRenderer. Otherwise syncing stays
			// off for the object's lifetime.
			_parent = transform.parent.gameObject.GetComponent<MeshRenderer>();
			_enabled = true;
		}

		//init the delta time
		_time = 0;
	}

	void Update()
	{
		if (_enabled)
		{
			_time += Time.deltaTime;

			//sync child renderer to the parent renderer after update interval.
			if (_time > updateInterval)
			{
				// The child renderer copies the parent's enabled state, so a change appears up to
				// updateInterval seconds later.
				GetComponent<MeshRenderer>().renderer.enabled = _parent.enabled;
				_time = 0;
			}
		}
	}
}
