/*
 * Acts as the city debug info overlay checkbox. On Start it names its object "CityInfoDebug", sets
 * its label, and finds its entry in the parent's overlayCheckboxList by that name to enable it in
 * the build view only. A click flips a flag that starts true.
 */
using UnityEngine;

public class OverlayCityDebugInfoToggle : MonoBehaviour
{
	private static ViewManager.GameView currentgameview;

	private bool onClick = true;

	private void Start()
	{
		// The rename must come before the lookup below, which matches list entries by name.
		base.gameObject.name = "CityInfoDebug";
		base.gameObject.GetComponentInChildren<UILabel>().text = "CityInfoDebugMessage";
		setPlanetTrajectoryViews();
	}

	private void OnClick()
	{
		onClick = !onClick;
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
					component.overlayCheckboxList[i].GetComponent<GFXVisibilityControlScript>().BuildCheckbox(vision: true);
				}
			}
		}
		catch
		{
			Debug.Log("ERROR setting planet trajectory views");
		}
	}
}
