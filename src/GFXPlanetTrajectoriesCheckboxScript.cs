/*
 * Acts as the planet-orbit overlay checkbox. On Start it renames its object and label to
 * "PlanetOrbits", then finds its own entry in the parent's overlayCheckboxList by that name and
 * enables it for the action, build, over and targeting views. Each click flips a flag that starts
 * true and passes it to the solar system's TogglePlanetOrbitsVisible.
 */
using UnityEngine;

public class GFXPlanetTrajectoriesCheckboxScript : MonoBehaviour
{
	private static ViewManager.GameView currentgameview;

	private bool onClick = true;

	private void Start()
	{
		// The rename must come before setPlanetTrajectoryViews, which matches list entries by this
		// name.
		base.gameObject.name = "PlanetOrbits";
		base.gameObject.GetComponentInChildren<UILabel>().text = "PlanetOrbits";
		setPlanetTrajectoryViews();
	}

	private void OnClick()
	{
		// The first click passes false, since the flag starts true.
		onClick = !onClick;
		GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>()
			.TogglePlanetOrbitsVisible(onClick);
	}

	private void setPlanetTrajectoryViews()
	{
		try
		{
			GFXElementScript component = base.transform.parent.gameObject.GetComponent<GFXElementScript>();
			for (int i = 0; i < component.overlayCheckboxList.Count; i++)
			{
				if (component.overlayCheckboxList[i].name == base.gameObject.name)
				{
					component.overlayCheckboxList[i].GetComponent<GFXVisibilityControlScript>().ActionCheckbox(vision: true);
					component.overlayCheckboxList[i].GetComponent<GFXVisibilityControlScript>().BuildCheckbox(vision: true);
					component.overlayCheckboxList[i].GetComponent<GFXVisibilityControlScript>().OverCheckbox(vision: true);
					component.overlayCheckboxList[i].GetComponent<GFXVisibilityControlScript>().TargetingCheckbox(vision: true);
				}
			}
		}
		catch
		{
			// Errors, such as a missing GFXElementScript on the parent, are logged here and leave
			// the view flags unset.
			Debug.Log("ERROR setting planet trajectory views");
		}
	}
}
