/*
 * Scrolls a tall tutorial texture one page at a time. ChangeTexture installs the image, resets it
 * to y 260, records the tab object whose TutorialTabButtonScript stores the current page number,
 * and derives the page count. PageUp and PageDown then shift the texture by one page height and
 * step that stored number. ChangeTexture must run first, because the paging methods read the tab
 * and the page count it sets.
 */
using UnityEngine;

public class ChangeTutorialTexture : MonoBehaviour {

	public GameObject MyTexture;
	
	private GameObject tutorialTab;
	private int m_pageCount;
	private int m_currentPage;
	private int m_slidePosition;
	/// <summary>
	/// Height of one page in local units; every page step moves the texture by exactly this much on
	/// y.
	/// </summary>
	private int m_pageHeight = 540;
	private int m_fistPage = 1;
	
	public void PageUp()
	{
		int tutorialStage = tutorialTab.GetComponent<TutorialTabButtonScript>().GetTutorialStage();
		
		// Stops at the last page: with 4 pages, stage 4 returns with no sound, movement or stage
		// change.
		if(tutorialStage == m_pageCount)
		{
			return;
		}
		
		SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
		MyTexture.transform.localPosition = new Vector3(0, MyTexture.transform.localPosition.y+m_pageHeight, -1);
		tutorialTab.GetComponent<TutorialTabButtonScript>().SetTutorialStage(tutorialStage+1);
	}
	
	public void PageDown()
	{
		int tutorialStage = tutorialTab.GetComponent<TutorialTabButtonScript>().GetTutorialStage();
		
		// The stored stage starts counting at 1, so stage 1 is the floor.
		if(tutorialStage == m_fistPage)
		{
			return;
		}
		SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
		MyTexture.transform.localPosition = new Vector3(0, MyTexture.transform.localPosition.y-m_pageHeight, -1);
		tutorialTab.GetComponent<TutorialTabButtonScript>().SetTutorialStage(tutorialStage-1);
	}
	
	public void JumpToPage(int pageNumber)
	{
		MyTexture.transform.localPosition = new Vector3(0, MyTexture.transform.localPosition.y+(m_pageHeight*(pageNumber-1)), -1);
		tutorialTab.GetComponent<TutorialTabButtonScript>().SetTutorialStage(pageNumber);
	}
	
	public void ChangeTexture(Texture newTexture, GameObject tabRef)
	{
		MyTexture.GetComponent<UITexture>().mainTexture = newTexture;
		// MakePixelPerfect sizes the texture to its pixels, and CreateSlidesFromTexture reads that
		// scale, so it must come before.
		MyTexture.GetComponent<UITexture>().MakePixelPerfect();
		MyTexture.transform.localPosition = new Vector3(0, 260, -1);
		tutorialTab = tabRef;
		
		CreateSlidesFromTexture();
	}
	
	
	private void CreateSlidesFromTexture()
	{
		// Integer division: a texture 2160 high gives 4 pages, and one 2000 high gives 3.
		m_pageCount = (int)MyTexture.transform.localScale.y / m_pageHeight;
	}
	
	private void MoveWithAnimation(Vector3 startPos, Vector3 endPos)
	{
	}
}
