// Stand-in for NGUI 2.x UICamera: the static event state that scripts read (which mouse button or touch
// caused the event, hovered/selected objects, the fall-through receiver) and the drag thresholds.
// The host does the event dispatch (OnClick, OnHover, OnPress...) and sets currentTouchID before it.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> mList = new List<UICamera>();

	/// <summary>The mouse button (-1 left, -2 right, -3 middle) or touch that caused the current event.</summary>
	public static int currentTouchID = -1;
	/// <summary>Receives the events that hit no UI object.</summary>
	public static GameObject fallThrough;
	public static GameObject hoveredObject;
	public static GameObject selectedObject;

	public float mouseDragThreshold = 4f;
	public float touchDragThreshold = 40f;

	/// <summary>The Camera of the first enabled UICamera, or null.</summary>
	public static Camera mainCamera
	{
		get
		{
			mList.RemoveAll(c => c == null);
			return mList.Count > 0 ? mList[0].GetComponent<Camera>() : null;
		}
	}

	/// <summary>Sends an NGUI event to go (a value of null sends it without an argument).</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable() { if (!mList.Contains(this)) mList.Add(this); }
	void OnDisable() { mList.Remove(this); }
}
