using UnityEngine;
using System.Collections.Generic;
using System;
using Interplanetary;

/// <summary>
/// Owns the single codex window and the shared entry list it shows; the entries are built once at
/// start and reused each time the window opens.
/// </summary>
public class CodexController : MonoBehaviour 
{
	// Prefab
	public GameObject CodexPrefab;
	// All codex information
	public CodexEntry[] CodexEntries;
	// Local list
	private List<CodexEntry> m_codexEntryList;
	// Current codex
	private GameObject m_currentCodex;

	/// <summary>
	/// Init all base codex informations
	/// </summary>
	private void Start()
	{
		// Copies the inspector array into a list so the UI receives the same CodexEntry instances,
		// not new ones.
		m_codexEntryList = new List<CodexEntry>();
		for (int i = 0; i < CodexEntries.Length; i++ )
		{
			m_codexEntryList.Add(CodexEntries[i]);
		}
		// Text is built here, once, so every later opening shows the stats as they were when this
		// object started.
		GenerateCodexList();
		m_currentCodex = null;
	}

	/// <summary>
	/// Build codex UI and show it
	/// </summary>
	public void InitCodex()
	{
		if ( m_currentCodex == null )
		{
			// Only one codex window is created; later calls reuse it and just refill its contents.
			m_currentCodex = NGUITools.AddChild(gameObject, CodexPrefab);
			// Sets the depth to -5 so the window draws in front of the other GUI, keeping the
			// world x and y as local values.
			m_currentCodex.transform.localPosition = new Vector3(m_currentCodex.transform.position.x, m_currentCodex.transform.position.y, -5.0f);
		}
		// Set right information for the codex
		CodexUI cdxUI = m_currentCodex.GetComponent<CodexUI>();
		// Runs on every call, so an existing window gets a fresh set of list rows each time.
		cdxUI.InitializeCodexUI(m_codexEntryList,this);
	}

	/// <summary>
	/// Generate all codex information
	/// </summary>
	private void GenerateCodexList()
	{
		for (int i = 0; i < m_codexEntryList.Count; i++ )
		{
			// Generate all the information
			m_codexEntryList[i].BuildCodexInformation();
		}
	}

	/// <summary>
	/// Linear search over building entries only; other codex types with the same identifier are
	/// skipped.
	/// </summary>
	public CodexEntry GetCodexBuildingFromList(string identifier)
	{
		// Stays null when no building entry matches, and callers must handle that.
		CodexEntry retVal = null;

		for (int i = 0; i < m_codexEntryList.Count; i++)
		{
			if (m_codexEntryList[i].Type == CodexEntry.CodexType.Building)
				if(m_codexEntryList[i].Identifier == identifier)
				{
					retVal = m_codexEntryList[i];
					break;
				}
		}

		return retVal;
	}

	/// <summary>
	/// Clean the codex UI down
	/// </summary>
	public void CleanCodexUI()
	{
		// The window is destroyed, not hidden; setting null makes the next InitCodex build a new
		// one.
		GUI_Manager.GetInstance().DestroyGUIElement(m_currentCodex);
		m_currentCodex = null;
	}

	/// <summary>
	/// Sorts the list as...
	/// </summary>
	public void SortListAs()
	{

	}
	
	/// <summary>
	/// Searches from the list.
	/// </summary>
	/// <param name='_searchWord'>
	/// _search word.
	/// </param>
	public void SearchFromTheList(string _searchWord)
	{
		
	}
}
