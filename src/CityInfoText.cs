using UnityEngine;

public class CityInfoText : MonoBehaviour {
	
	// Variables
	private UILabel m_infoText;
	
	
	// Use this for initialization
	void Awake () {
		m_infoText = GetComponent<UILabel>();
		// Text wraps at 370 pixels and stops at 7 lines without shrinking the font.
		m_infoText.lineWidth = 370;
		m_infoText.maxLineCount = 7;
		m_infoText.shrinkToFit = false;
	}
	
	// Changes text of label
	public void SetProjectInfoText(string projectInfo)
	{
		m_infoText.text = projectInfo;
	}
}
