// Stand-in for NGUI 2.x UIButtonMessage: the inspector wiring of a button to a method of another
// object. A click sends functionName to target (this object when none is set), with the button as argument.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (enabled && !string.IsNullOrEmpty(functionName))
			(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
