/*
 * Controls the graphics overlay. On Awake it creates two checkbox objects from OverlayCheckbox,
 * one with GFXPlanetTrajectoriesCheckboxScript and one with OverlayCityDebugInfoToggle, and keeps
 * them in overlayCheckboxList. While expandOverlay is true, each checkbox's
 * GFXVisibilityControlScript shows it only in the game views it is enabled for, and background
 * elements registered through AddToOverlayUI are widened by the number of active checkboxes. The
 * current view is kept in a static field set by SetCurrentGameviewGFX, and the class also fades
 * the version-number panel and creates the chat box.
 */
using System.Collections.Generic;
using UnityEngine;

public class GFXElementScript : MonoBehaviour
{
	public GameObject OverlayCheckbox;

	private List<GameObject> overlayUIElements = new List<GameObject>();

	public List<GameObject> overlayCheckboxList = new List<GameObject>();

	public GameObject OverlayParent;

	public GameObject ChatBoxPrefab;

	private GameObject CurrentChatBox;

	public GameObject VersionNumber;

	public GameObject ChatParent;

	/// <summary>
	/// Checkbox i sits at x = 100 + i * 150 and y = -25, so the first is at x 100 and the second at
	/// x 250.
	/// </summary>
	private int checkboxGap = 150;

	private int startingPosX = 100;

	private int startingPosY = -25;

	private bool expandOverlay;

	private bool trailerPermaHidden;

	/// <summary>
	/// The field is static, so every instance shares the last view passed to SetCurrentGameviewGFX.
	/// </summary>
	private static ViewManager.GameView currentGameview;

	private void Awake()
	{
		// Replaces any inspector value for OverlayParent with this object.
		OverlayParent = base.gameObject;
		createCheckboxes();
	}

	public GFXElementScript GetGFXController()
	{
		return this;
	}

	public void PermahideAlphaUIElements()
	{
		float alpha = 0f;
		VersionNumber.GetComponent<UIPanel>().alpha = alpha;
		// Once this is set, ToggleAlphaUIElements no longer changes the alpha, and nothing here
		// resets it.
		trailerPermaHidden = true;
	}

	public void ToggleAlphaUIElements(bool state)
	{
		if (!trailerPermaHidden)
		{
			float alpha = 0f;
			if (state)
			{
				// Passing true gives alpha 0.3 and passing false gives 0.
				alpha = 0.3f;
			}
			VersionNumber.GetComponent<UIPanel>().alpha = alpha;
		}
	}

	public void InitChatBox()
	{
		Debug.Log("Chatbox Initialized!");
		CurrentChatBox = NGUITools.AddChild(ChatParent, ChatBoxPrefab);
	}

	public ChatboxUI GetChatBox()
	{
		// Returns null until InitChatBox has run.
		if (CurrentChatBox != null)
		{
			return CurrentChatBox.GetComponent<ChatboxUI>();
		}
		return null;
	}

	public void SetCurrentGameviewGFX(ViewManager.GameView gameview)
	{
		currentGameview = gameview;
		for (int i = 0; i < overlayCheckboxList.Count; i++)
		{
			// CheckCheckboxVisibility does nothing while the overlay is collapsed, because it
			// checks OverlayStatus first.
			overlayCheckboxList[i].GetComponent<GFXVisibilityControlScript>().CheckCheckboxVisibility(currentGameview);
		}
		// When expanded, the checkboxes are repositioned and the backgrounds resized for the new
		// view; when collapsed, every checkbox is deactivated.
		if (expandOverlay)
		{
			checkAmountOfActiveCheckboxElements();
		}
		else if (!expandOverlay)
		{
			ToggleCheckboxVisibility(expandOverlay);
		}
	}

	public bool OverlayStatus()
	{
		return expandOverlay;
	}

	public void ToggleOverlayElement()
	{
		expandOverlay = !expandOverlay;
		// The flag is flipped first because CheckCheckboxVisibility reads OverlayStatus.
		// Collapsing deactivates every checkbox.
		ToggleCheckboxVisibility(expandOverlay);
		// num counts the checkboxes still active after the view check. In a view where only one
		// checkbox is enabled, the backgrounds expand to 240 * 1.
		int num = 0;
		try
		{
			for (int i = 0; i < overlayCheckboxList.Count; i++)
			{
				overlayCheckboxList[i].GetComponent<GFXVisibilityControlScript>().CheckCheckboxVisibility(currentGameview);
				if (overlayCheckboxList[i].activeInHierarchy)
				{
					num++;
				}
			}
			for (int j = 0; j < overlayUIElements.Count; j++)
			{
				if ((bool)overlayUIElements[j].GetComponent<GFXOverlayBackgroundScript>())
				{
					overlayUIElements[j].GetComponent<GFXOverlayBackgroundScript>().expandOverlayElement(expandOverlay, num);
				}
			}
		}
		catch
		{
			// Any exception, such as a missing component, is logged here, and the remaining
			// elements are skipped.
			Debug.Log("Error in GFXElementScript at toggling OverlayElement expansion");
		}
	}

	public void AddToOverlayUI(GameObject overlayElement)
	{
		if (overlayElement != null)
		{
			GameObject item = overlayElement;
			overlayUIElements.Add(item);
		}
	}

	private void createCheckboxes()
	{
		// Index 0 gets the planet-orbit script and index 1 the city info script; each script finds
		// its own list entry by name when it starts.
		for (int i = 0; i < 2; i++)
		{
			GameObject gameObject = NGUITools.AddChild(base.gameObject, OverlayCheckbox);
			gameObject.transform.localPosition = new Vector3(startingPosX + i * checkboxGap, startingPosY, 0f);
			if (i == 0)
			{
				gameObject.AddComponent<GFXPlanetTrajectoriesCheckboxScript>();
			}
			if (i == 1)
			{
				gameObject.AddComponent<OverlayCityDebugInfoToggle>();
			}
			overlayCheckboxList.Add(gameObject);
		}
	}

	public void ToggleCheckboxVisibility(bool visibility)
	{
		try
		{
			for (int i = 0; i < overlayCheckboxList.Count; i++)
			{
				// Showing defers to the per-view rules, while hiding deactivates directly, since
				// CheckCheckboxVisibility ignores a collapsed overlay.
				if (visibility)
				{
					overlayCheckboxList[i].GetComponent<GFXVisibilityControlScript>().CheckCheckboxVisibility(currentGameview);
				}
				else if (!visibility)
				{
					overlayCheckboxList[i].GetComponent<GFXVisibilityControlScript>().SetCheckboxVisibility(visibility);
				}
			}
		}
		catch
		{
			Debug.Log("Error setting checkbox visibilities");
		}
	}

	private void checkAmountOfActiveCheckboxElements()
	{
		int num = 0;
		try
		{
			for (int i = 0; i < overlayCheckboxList.Count; i++)
			{
				if (overlayCheckboxList[i].activeInHierarchy)
				{
					num++;
					// Position uses the list index i, so an inactive first checkbox leaves the
					// second at x 250.
					overlayCheckboxList[i].transform.localPosition = new Vector3(startingPosX + i * checkboxGap, startingPosY, 0f);
				}
			}
			for (int j = 0; j < overlayUIElements.Count; j++)
			{
				if ((bool)overlayUIElements[j].GetComponent<GFXOverlayBackgroundScript>())
				{
					overlayUIElements[j].GetComponent<GFXOverlayBackgroundScript>().updateOverlayElementSize(num);
				}
			}
		}
		catch
		{
			Debug.Log("Error checking and setting current amount of activeCheckboxElements");
		}
	}
}
