// Stand-in for NGUI 2.x widgets (UIWidget, UILabel, UISprite, UISlicedSprite, UIFilledSprite, UITexture):
// they keep their state (text, colour, alpha, pivot, sprite, texture, fill) and draw nothing.
using System;
using UnityEngine;

/// <summary>Base of everything NGUI draws. Alpha is the colour's alpha, as in NGUI.</summary>
public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>The widget's alpha times the alpha of every UIPanel above it (what would reach the screen).</summary>
	public float finalAlpha
	{
		get
		{
			float a = alpha;
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) a *= p.alpha;
			}
			return a;
		}
	}

	/// <summary>Size in the widget's local units: a unit quad scaled by the transform, for most widgets.</summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>Where the pivot sits in the widget's rectangle: x 0 left .. 1 right, y 0 top .. 1 bottom.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, (p / 3) * 0.5f);
		}
	}

	/// <summary>Rounds the local position to whole pixels; widgets with a known pixel size also take that size.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

/// <summary>A text widget. relativeSize is estimated at half an em per character and one unit per line.</summary>
public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mLineWidth = 0;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] bool mShrinkToFit = false;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }
	public bool shrinkToFit { get { return mShrinkToFit; } set { mShrinkToFit = value; } }

	const float CharWidth = 0.5f;

	public override Vector2 relativeSize
	{
		get
		{
			if (mText.Length == 0) return Vector2.zero;
			float scale = transform.localScale.x;
			int maxChars = (mLineWidth > 0 && scale > 0f) ? Mathf.Max(1, (int)(mLineWidth / (scale * CharWidth))) : int.MaxValue;
			int lines = 0, widest = 0;
			foreach (string paragraph in StripColours(mText).Split('\n'))
			{
				int len = 0;
				foreach (string word in paragraph.Split(' '))
				{
					int add = len == 0 ? word.Length : len + 1 + word.Length;
					if (len > 0 && add > maxChars) { widest = Math.Max(widest, len); ++lines; len = word.Length; }
					else len = add;
				}
				widest = Math.Max(widest, Math.Min(len, maxChars));
				++lines;
			}
			if (mMaxLineCount > 0 && lines > mMaxLineCount) lines = mMaxLineCount;
			return new Vector2(widest * CharWidth, lines);
		}
	}

	// NGUI colour codes ([rrggbb] and [-]) take no room.
	static string StripColours(string s)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
		for (int i = 0; i < s.Length; ++i)
		{
			if (s[i] == '[')
			{
				if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']') { i += 2; continue; }
				if (i + 7 < s.Length && s[i + 7] == ']' && IsHex(s, i + 1, 6)) { i += 7; continue; }
			}
			sb.Append(s[i]);
		}
		return sb.ToString();
	}

	static bool IsHex(string s, int start, int count)
	{
		for (int i = start; i < start + count; ++i)
			if (!Uri.IsHexDigit(s[i])) return false;
		return true;
	}
}

/// <summary>A sprite from an atlas; here only the sprite's name and fill are kept.</summary>
public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public virtual Type type { get { return Type.Simple; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

/// <summary>A nine-sliced sprite. border (x, y, z, w: the four edges in pixels) comes from the atlas in NGUI; here the scene sets it.</summary>
public class UISlicedSprite : UISprite
{
	[SerializeField] Vector4 mBorder = Vector4.zero;

	public override Type type { get { return Type.Sliced; } }
	public Vector4 border { get { return mBorder; } set { mBorder = value; } }
}

public class UIFilledSprite : UISprite
{
	public override Type type { get { return Type.Filled; } }
}

/// <summary>A widget showing a whole texture; pixel-perfect gives it the texture's size.</summary>
public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture != null)
			transform.localScale = new Vector3(mTexture.width, mTexture.height, 1f);
	}
}
