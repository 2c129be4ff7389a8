/*
 * Caches the sibling UILabel in Awake so callers can set a list button's event text;
 * SetEventButtonInfo works only after Awake has run.
 */
using UnityEngine;

public class EventLogListButtonInfo : MonoBehaviour
{
	private UILabel m_eventButtonInfo;

	private void Awake()
	{
		m_eventButtonInfo = GetComponent<UILabel>();
	}

	public void SetEventButtonInfo(string eventInformation)
	{
		m_eventButtonInfo.text = eventInformation;
	}
}
