/*
 * Draws research progress by scaling the slider foreground's width. Awake records the full width,
 * and a progress of 0 to 1 scales it, so 0.5 on a bar 200 wide gives 100.
 */
using UnityEngine;

public class TechnologyBarScript : MonoBehaviour {

	private UISlider TechnologyResearchBar;
	private float maxWidth;
	
	void Awake () {
		TechnologyResearchBar = GetComponent<UISlider>();
		maxWidth = TechnologyResearchBar.foreground.localScale.x;
	}
	
	
	public void SetTechnologyResearchBarProgress (float progressValue)
	{
		// Zero is raised to 0.0001, so the foreground keeps a tiny width instead of a scale of 0.
		if (progressValue == 0)
		{
			progressValue = 0.0001f;
		}

		TechnologyResearchBar.foreground.localScale = new Vector3(maxWidth*progressValue, TechnologyResearchBar.foreground.localScale.y,TechnologyResearchBar.foreground.localScale.z);
	}
}
