// Stand-in for NGUI 2.x NGUITools: adding children, widget colliders, activation, broadcast, destroy.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A new empty object under parent, at its origin and on its layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(go, parent);
		return go;
	}

	/// <summary>A copy of prefab under parent: local transform reset to identity, layer taken from parent.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null) Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>
	/// Gives go a BoxCollider (trigger) that covers the widgets on it and under it, in go's local space.
	/// Each widget covers relativeSize around its pivot, scaled by its transform.
	/// </summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;

		Transform root = go.transform;
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
		{
			Vector2 size = w.relativeSize, po = w.pivotOffset;
			float x0 = -po.x * size.x, x1 = x0 + size.x;
			float y1 = po.y * size.y, y0 = y1 - size.y;
			Transform wt = w.transform;
			foreach (Vector3 corner in new[] { new Vector3(x0, y0, 0f), new Vector3(x1, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f) })
			{
				Vector3 p = root.InverseTransformPoint(wt.TransformPoint(corner));
				if (!any) { min = max = p; any = true; }
				else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			}
		}
		box.center = (min + max) * 0.5f;
		box.size = max - min;
		return box;
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	/// <summary>Sends funcName to every active object.</summary>
	public static void Broadcast(string funcName) { Broadcast(funcName, null); }

	public static void Broadcast(string funcName, object param)
	{
		foreach (Object o in Object.FindObjectsOfType(typeof(GameObject)))
		{
			GameObject go = (GameObject)o;
			if (go == null) continue;
			if (param == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Destroys obj at frame end; a GameObject leaves its parent at once, so it no longer counts as a child.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	/// <summary>A random integer from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}
