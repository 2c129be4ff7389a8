/*
 * Opens and reuses one tutorial panel under TutorialParent. The single-argument InitTutorial
 * toggles: it closes an open panel, otherwise it opens a new one. The paged overload reuses an
 * open panel and only changes its type and page.
 */
using UnityEngine;

public class TutorialSystem : MonoBehaviour 
{
	public GameObject TutorialPrefab;
	public GameObject TutorialParent;
	GameObject m_tutorial;

	public void CleanTutorialMenu()
	{
		removeOldTutorial();
	}
	
	void removeOldTutorial()
	{
		foreach(Transform child in TutorialParent.transform) 
		{
			if(child.GetComponent<TutorialUI>())
			{
				Destroy(child.gameObject);
				// Every child with TutorialUI is destroyed, and the tracked panel is forgotten.
				m_tutorial = null;
			}
		}
	}

	public void InitTutorial(TutorialUI.TutorialType tutorialType)
	{
		if(m_tutorial != null)
		{
			removeOldTutorial();
		}
		else
		{
			GameObject tutorial = NGUITools.AddChild(TutorialParent, TutorialPrefab);
			tutorial.GetComponent<TutorialUI>().InitTutorialWithType(tutorialType);
			m_tutorial = tutorial;
		}
	}

	public void InitTutorial(TutorialUI.TutorialType tutorialType, int page)
	{

			if(m_tutorial != null)
			{
				m_tutorial.GetComponent<TutorialUI>().InitTutorialWithType(tutorialType, page);
			}
			else
			{
				GameObject tutorial = NGUITools.AddChild(TutorialParent, TutorialPrefab);
				tutorial.GetComponent<TutorialUI>().InitTutorialWithType(tutorialType, page);
				m_tutorial = tutorial;
			}
	}
}
