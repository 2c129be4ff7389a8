// Stand-in for NGUI 2.x controls (UISlider, UIScrollBar, UIPopupList, UIInput, UICheckbox, UIButton,
// UIButtonOffset, UIDragObject): real values and NGUI 2's eventReceiver/functionName notifications, nothing drawn.
using System.Collections.Generic;
using UnityEngine;

static class NGUINotify
{
	// NGUI 2 sends a control's notification to its eventReceiver only; no receiver means no message.
	internal static void Send(GameObject receiver, string functionName, object value)
	{
		if (receiver == null || string.IsNullOrEmpty(functionName)) return;
		receiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>A 0..1 slider, optionally snapped to numberOfSteps positions. A change sends functionName(value).</summary>
public class UISlider : MonoBehaviour
{
	public static UISlider current;

	public Transform foreground;
	public Transform thumb;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps = 0;
	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return Snap(rawValue); }
		set
		{
			float before = sliderValue;
			rawValue = Mathf.Clamp01(value);
			float after = sliderValue;
			if (after != before)
			{
				current = this;
				NGUINotify.Send(eventReceiver, functionName, after);
				current = null;
			}
		}
	}

	// As NGUI 2 does, the slider reports its value once when it starts.
	void Start()
	{
		current = this;
		NGUINotify.Send(eventReceiver, functionName, sliderValue);
		current = null;
	}

	float Snap(float v)
	{
		if (numberOfSteps > 1) return Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
		return v;
	}
}

/// <summary>A scroll bar: the scrolled position 0..1 and the bar's relative size.</summary>
public class UIScrollBar : MonoBehaviour
{
	[SerializeField] float mScroll = 0f;
	[SerializeField] float mSize = 1f;

	public float scrollValue { get { return mScroll; } set { mScroll = Mathf.Clamp01(value); } }
	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
}

/// <summary>A drop-down list. Setting a different selection updates textLabel and sends functionName(selection).</summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public UILabel textLabel;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	[SerializeField] string mSelectedItem;

	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			current = this;
			NGUINotify.Send(eventReceiver, functionName, mSelectedItem);
			current = null;
		}
	}
}

/// <summary>
/// A text field whose text is shown by its label. Submit() is what the Enter key does: it sends
/// functionName (no argument) to eventReceiver, or to this object when none is set.
/// </summary>
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public int maxChars = 0;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	[SerializeField] string mText;

	public string text
	{
		get
		{
			if (mText == null) mText = label != null ? label.text : "";
			return mText;
		}
		set
		{
			mText = value ?? "";
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			if (label != null) label.text = mText;
		}
	}

	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
		}
	}

	public void Submit()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		current = this;
		(eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}

/// <summary>A checkbox: a click toggles it; a change shows/hides checkSprite and sends functionName(isChecked).</summary>
public class UICheckbox : MonoBehaviour
{
	public static UICheckbox current;

	public UISprite checkSprite;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	[SerializeField] bool mChecked = true;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			if (checkSprite != null) checkSprite.alpha = value ? 1f : 0f;
			current = this;
			NGUINotify.Send(eventReceiver, functionName, mChecked);
			current = null;
		}
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }
}

/// <summary>
/// Button colouring: the tween target's widget takes hover on hover and defaultColor otherwise,
/// disabledColor when the button is disabled (its collider off).
/// </summary>
public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public Color disabledColor = Color.grey;
	[SerializeField] Color mDefaultColor = Color.white;
	bool mInit;

	UIWidget Target
	{
		get
		{
			GameObject go = tweenTarget != null ? tweenTarget : gameObject;
			return go.GetComponentInChildren<UIWidget>();
		}
	}

	// The default colour is the widget's colour when the button is first used.
	void Init()
	{
		if (mInit) return;
		mInit = true;
		UIWidget w = Target;
		if (w != null) mDefaultColor = w.color;
	}

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; }
	}

	public bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return c != null && c.enabled;
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c == null || c.enabled == value) return;
			c.enabled = value;
			UpdateColor(value, false);
		}
	}

	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		Init();
		UIWidget w = Target;
		if (w != null) w.color = shouldBeEnabled ? mDefaultColor : disabledColor;
	}

	void OnHover(bool isOver)
	{
		if (!enabled || !isEnabled) return;
		Init();
		UIWidget w = Target;
		if (w != null) w.color = isOver ? hover : mDefaultColor;
	}
}

/// <summary>The local offsets NGUI applies to a button's target while hovered or pressed (kept, not applied).</summary>
public class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = Vector3.zero;
	public Vector3 pressed = new Vector3(2f, -2f, 0f);
}

/// <summary>Dragging this object moves target by the drag delta.</summary>
public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public Vector3 scale = Vector3.one;

	void OnDrag(Vector2 delta)
	{
		if (!enabled || target == null) return;
		target.localPosition += new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
	}
}
