using UnityEngine;

/// <summary>
/// Shows the name of the current game view on this object's UILabel.
/// </summary>
public class CurrentViewLabelText : MonoBehaviour 
{
	private UILabel gameviewlabelText;

	/// <summary>
	/// Init
	/// </summary>
	private void Start()
	{
		// Fetched in Start, so a SetCurrentViewText call made before Start finds a null label.
		gameviewlabelText = GetComponent<UILabel>();
	}

	/// <summary>
	/// Sets the current view text.
	/// </summary>
	/// <param name='gameviewName'>
	/// Gameview name.
	/// </param>
	public void SetCurrentViewText(string gameviewName)
	{ 
		gameviewlabelText.text = gameviewName;
	}
}
