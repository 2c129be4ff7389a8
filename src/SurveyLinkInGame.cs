/*
 * Makes the survey button fully opaque with a tooltip while hovered and dims it to 30% otherwise;
 * a click plays a select sound and opens the stored link.
 */
using UnityEngine;

public class SurveyLinkInGame : MonoBehaviour {

	private string m_tooltip00 = "survey opens in browser";

	private string m_Surveylink = "http://goo.gl/Jbvgji";
	
	void OnHover(bool hover)
	{
		if (hover) {
			gameObject.GetComponent<UIPanel>().alpha = 1.0f;
			GUI_Manager.GetInstance ().GetPopSystem ().MouseOverTrigger (m_tooltip00);
		}else{
			gameObject.GetComponent<UIPanel>().alpha = 0.3f;
			GUI_Manager.GetInstance().GetPopSystem().CleanUp();
		}
	}

	void OnClick(){
		SoundManager.GetCurrentSoundManager ().PlaySoundEffect (SoundManager.SoundEffectLibrary.mainmenu_ui_select);
		Application.OpenURL (m_Surveylink);
	}
}
