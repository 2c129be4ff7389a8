/*
 * Caches the sibling UILabel in Awake and writes a turn number after the prefix "Turn: ", so 12
 * shows as "Turn: 12".
 */
using UnityEngine;

public class EventTurnNumber : MonoBehaviour
{
	private UILabel m_eventTurnNumber;

	private void Awake()
	{
		m_eventTurnNumber = GetComponent<UILabel>();
	}

	public void SetEventTurnNumber(int turnNumber)
	{
		m_eventTurnNumber.text = "Turn: " + turnNumber;
	}
}
