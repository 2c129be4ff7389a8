using UnityEngine;

/// <summary>
/// Gives access to the turn counter and end turn button found among this object's children.
/// </summary>
public class EndTurnUIScript : MonoBehaviour 
{
	private EndTurnTurnCounter m_currentTurnCounter;
	private EndTurnButtonScript m_endTurnButton;

	/// <summary>
	/// Init
	/// </summary>
	private void Awake()
	{
		// Found once in Awake; these are null if the children are missing, or if they are inactive
		// at that moment.
		m_currentTurnCounter = gameObject.GetComponentInChildren<EndTurnTurnCounter>();
		m_endTurnButton = gameObject.GetComponentInChildren<EndTurnButtonScript>();
	}

	/// <summary>
	/// Gets the end turn button.
	/// </summary>
	/// <returns>
	/// The end turn button.
	/// </returns>
	public EndTurnButtonScript GetEndTurnButton()
	{
		return m_endTurnButton;
	}

	/// <summary>
	/// Gets the current turn counter.
	/// </summary>
	/// <returns>
	/// The current turn counter.
	/// </returns>
	public EndTurnTurnCounter GetCurrentTurnCounter()
	{
		return m_currentTurnCounter;
	}
}
