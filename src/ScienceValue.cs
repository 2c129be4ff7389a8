/*
 * Shows a science number as text on the UILabel of the same object, which is cached in Awake.
 */
using UnityEngine;

public class ScienceValue : MonoBehaviour {

private UILabel m_globalScience;

void Awake () 
{
	m_globalScience = this.GetComponent<UILabel>();
}
	
	public void SetScienceValue (int value) 
	{
		m_globalScience.text = value.ToString();
	}
}
