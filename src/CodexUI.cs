using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Codex window: a scrolling list of entries on one side and the selected entry's details on the
/// other.
/// </summary>
public class CodexUI : MonoBehaviour 
{
	// Name of the codex
	public UILabel CodexName;
	// List of boosts
	public UILabel BoostList;
	// Short description
	public UILabel ShortDesription;
	// Long description
	public UILabel LongDescription;
	// Sprite resize.
	public UISprite BoostListFollow;
	// Texture display
	public UITexture CodexTexture;
	// Gameobject that holds all the field entries
	public GameObject CodexParent;
	// Template that will be filled and added to scroll pane
	public GameObject CodexPrefab;
	// Scrollbar
	public UIScrollBar ScrollBar;

	private List<CodexEntry> m_codexEntries;
	// Reference to main thing
	private CodexController m_codex;

	/// <summary>
	/// Reset the scrollbar.
	/// </summary>
	private void Start()
	{
		// The list starts scrolled to the top.
		ScrollBar.scrollValue = 0.0f;
	}

	/// <summary>
	/// Initializes the codex UI.
	/// </summary>
	public void InitializeCodexUI(List<CodexEntry> _codexList, CodexController codex)
	{
		m_codex = codex;

		if (m_codexEntries == null)
			m_codexEntries = new List<CodexEntry>();

		// Clearing empties the previous list before the reference is replaced, unless it is the
		// same list as the incoming one.
		if (m_codexEntries != _codexList)
			m_codexEntries.Clear();
		m_codexEntries = _codexList;
		// Old rows are removed before the new ones are added.
		clearOldEntries();
		generateCodexEntries();
		// Init with first entry
		showCodex(m_codexEntries[0]);
	}

	/// <summary>
	/// Fills the codex UI
	/// </summary>
	private void generateCodexEntries()
	{
		// Generate all entries
		for ( int i = 0; i < m_codexEntries.Count; i++ )
		{
			// Add to specified parent
			GameObject go = NGUITools.AddChild(CodexParent, CodexPrefab);
			go.GetComponent<CodexListObject>().InitCodexListObject(m_codexEntries[i], this);
			// Rows are stacked downward 46.5 units apart starting at y 455, e.g. the third row
			// sits at 362.
			go.transform.localPosition = new Vector3(0, 455 - (46.5f * i), 0);
		}
	}

	/// <summary>
	/// Clean old entries down
	/// </summary>
	private void clearOldEntries()
	{
		foreach (CodexListObject row in CodexParent.GetComponentsInChildren<CodexListObject>(true))
			Destroy(row.gameObject);
	}

	/// <summary>
	/// Gets the codex controller.
	/// </summary>
	/// <returns>
	/// The codex controller.
	/// </returns>
	public CodexController GetCodexController()
	{
		return m_codex;
	}

	/// <summary>
	/// Changes the current entry to.
	/// </summary>
	/// <param name='_change'>
	/// _change.
	/// </param>
	public void ChangeCurrentEntryTo(CodexEntry _change)
	{
		showCodex(_change);
	}

	/// <summary>
	/// Shows the codex.
	/// </summary>
	/// <param name='_currentCodex'>
	/// _current codex.
	/// </param>
	private void showCodex( CodexEntry _currentCodex )
	{
		// Set name
		CodexName.text = _currentCodex.CodexEntryName;
		//Set boost information
		BoostList.text = _currentCodex.CodexInformation;
		// Set long descritpon
		LongDescription.text = _currentCodex.CodexLong;

		// Set Texture resize
		BoostListFollow.transform.localScale = new Vector3(BoostListFollow.transform.localScale.x, this.CalculateSize(BoostList.text), 0);

		// Fix texture
		CodexTexture.mainTexture = _currentCodex.CodexTexture;
	}

	private float CalculateSize(string text)
	{
		float test = 0;
		// Counts lines by splitting on '\n'; e.g. 20 lines with an x scale of 20 gives 20*20-5 =
		// 395.
		int lineCount = text.Split(new char[] { '\n' }).Length;
		test = (lineCount * BoostList.transform.localScale.x) - 5;
		return test;
	}
}
