/*
 * Holds per-view visibility flags for one overlay checkbox, all false until a setter turns one on.
 * CheckCheckboxVisibility activates or deactivates the object by the flag for the given view, but
 * only while the parent GFXElementScript reports the overlay expanded. SetCheckboxVisibility sets
 * the active state directly, whatever the view. For example, with only buildview true and the
 * overlay expanded, the checkbox shows in BuildView and is hidden in every other listed view.
 */
using UnityEngine;

public class GFXVisibilityControlScript : MonoBehaviour
{
	private bool actionview;

	private bool buildview;

	private bool colonyview;

	private bool intelligenceview;

	private bool optionsview;

	private bool overview;

	private bool targetingview;

	private bool techtreeview;

	private bool isActive;

	public void SetCheckboxVisibility(bool visibility)
	{
		base.gameObject.SetActive(visibility);
	}

	public void ActionCheckbox(bool vision)
	{
		actionview = vision;
	}

	public void BuildCheckbox(bool vision)
	{
		buildview = vision;
	}

	public void ColonyCheckxox(bool vision)
	{
		colonyview = vision;
	}

	public void IntelligenceCheckbox(bool vision)
	{
		intelligenceview = vision;
	}

	public void OptionsCheckbox(bool vision)
	{
		optionsview = vision;
	}

	public void OverCheckbox(bool vision)
	{
		overview = vision;
	}

	public void TargetingCheckbox(bool vision)
	{
		targetingview = vision;
	}

	public void TechCheckbox(bool vision)
	{
		techtreeview = vision;
	}

	public void CheckCheckboxVisibility(ViewManager.GameView tempview)
	{
		// While collapsed, returns without touching the active state; GFXElementScript hides the
		// checkboxes separately through SetCheckboxVisibility.
		if (!base.transform.parent.gameObject.GetComponent<GFXElementScript>().OverlayStatus())
		{
			return;
		}
		// A view that is not listed below leaves the active state unchanged.
		if (tempview == ViewManager.GameView.ActionView)
		{
			base.gameObject.SetActive(actionview);
		}
		else if (tempview == ViewManager.GameView.BuildView)
		{
			base.gameObject.SetActive(buildview);
		}
		else if (tempview == ViewManager.GameView.ColonyView)
		{
			base.gameObject.SetActive(colonyview);
		}
		else if (tempview == ViewManager.GameView.IntelligenceView)
		{
			base.gameObject.SetActive(intelligenceview);
		}
		else if (tempview == ViewManager.GameView.OptionsView)
		{
			base.gameObject.SetActive(optionsview);
		}
		else if (tempview == ViewManager.GameView.OverView)
		{
			base.gameObject.SetActive(overview);
		}
		else if (tempview == ViewManager.GameView.TargetingView)
		{
			base.gameObject.SetActive(targetingview);
		}
		else if (tempview == ViewManager.GameView.TechTreeView)
		{
			base.gameObject.SetActive(techtreeview);
		}
	}
}
