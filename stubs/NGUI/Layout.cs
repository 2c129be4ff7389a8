// Stand-in for NGUI 2.x containers (UIPanel, UIGrid, UIDraggablePanel, UIStretch): panel alpha and
// clipping are kept, the grid really lays out its children, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Groups widgets; its alpha multiplies theirs (see UIWidget.finalAlpha).</summary>
public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	/// <summary>Clip rectangle: centre x, centre y, width, height.</summary>
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

/// <summary>
/// Lays its children out in cells: along x (Horizontal) or y (Vertical), wrapping after maxPerLine.
/// Rows go down from the grid unless UpToDown is false, then they go up.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool UpToDown = true;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (c != null && (!hideInactive || c.gameObject.activeSelf)) list.Add(c);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		float down = UpToDown ? -1f : 1f;
		int x = 0, y = 0;
		foreach (Transform c in list)
		{
			float depth = c.localPosition.z;
			c.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, down * cellHeight * y, depth)
				: new Vector3(cellWidth * y, down * cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

/// <summary>A scrollable panel. ResetPosition scrolls back to the start, which the scroll bars show as 0.</summary>
public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public Vector3 scale = new Vector3(1f, 0f, 0f);

	public void ResetPosition()
	{
		if (horizontalScrollBar != null) horizontalScrollBar.scrollValue = 0f;
		if (verticalScrollBar != null) verticalScrollBar.scrollValue = 0f;
	}
}

/// <summary>Stretches a widget to the screen in NGUI; here only the chosen style is kept.</summary>
public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight }

	public Camera uiCamera;
	public Style style = Style.None;
	public Vector2 relativeSize = Vector2.one;
}
