using UnityEngine;

/// <summary>
/// Tints the event row's background sprite.
/// </summary>
public class EventBackgroundColor : MonoBehaviour 
{
	private UISprite m_eventBackground;

	/// <summary>
	/// Init
	/// </summary>
	private void Awake()
	{
		// Requires a UISprite on this object, and SetEventColor must not be called before Awake.
		m_eventBackground = GetComponent<UISprite>();
	}

	/// <summary>
	/// Sets the color of the event.
	/// </summary>
	/// <param name='color'>
	/// Color.
	/// </param>
	public void SetEventColor(Color color)
	{
		m_eventBackground.color = color;
	}

}
