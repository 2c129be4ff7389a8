using UnityEngine;

/// <summary>
/// Shows the turn number on this object's UILabel.
/// </summary>
public class EndTurnTurnCounter : MonoBehaviour 
{
	private UILabel endTurnLabel;
	private int m_currentTurn;

	/// <summary>
	/// Init
	/// </summary>
	private void Awake()
	{
		// The label must be on the same object, and Awake fetches it before any update call.
		endTurnLabel = GetComponent<UILabel>();
	}

	/// <summary>
	/// Hides the turn counter.
	/// </summary>
	public void hideTurnCounter()
	{
		this.endTurnLabel.text = string.Empty;
	}

	/// <summary>
	/// Updates the current turn number.
	/// </summary>
	/// <param name='currentTurn'>
	/// Current turn.
	/// </param>
	public void UpdateCurrentTurnNumber(int currentTurn)
	{
		m_currentTurn = currentTurn;
		endTurnLabel.text = "Turn: " + m_currentTurn;
	}
}
