using UnityEngine;

/// <summary>
/// One row in the codex list; clicks are forwarded to the owning CodexUI.
/// </summary>
public class CodexListObject : MonoBehaviour 
{
	// Highlight behind it
	public UISprite Highlight;
	// The name	
	public UILabel NameLabel;

	private CodexEntry m_thisObject;
	private CodexUI m_controller;

	/// Only do what is needed, do things in the controller!
	/// <summary>
	/// Inits the codex list object.
	/// </summary>
	public void InitCodexListObject(CodexEntry _entry, CodexUI _controller)
	{
		m_thisObject = _entry;
		m_controller = _controller;
		// Set highlight down
		Highlight.alpha = 0.0f;
		// Set name label
		NameLabel.text = m_thisObject.CodexEntryName;

		// The GameObject is renamed to the entry name, which makes rows easy to find in the
		// hierarchy.
		gameObject.name = NameLabel.text;
	}

	/// <summary>
	/// Hover...
	/// </summary>
	/// <param name='hover'>
	/// Hover.
	/// </param>
	private void OnHover(bool hover)
	{
		// NGUI hover callback: the highlight is shown only while the pointer is over the row.
		if (hover)
			Highlight.alpha = 1.0f;
		else
			Highlight.alpha = 0.0f;
	}

	/// <summary>
	/// Onclick child location in codex
	/// </summary>
	private void OnClick()
	{
		// Tells the owning codex UI to switch the detail panel to this entry.
		m_controller.ChangeCurrentEntryTo(m_thisObject);
	}
}
