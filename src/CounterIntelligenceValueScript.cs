/*
 * Writes the counter intelligence value into this object's UILabel, prefixed with "Counter Int: ".
 */
using UnityEngine;

public class CounterIntelligenceValueScript : MonoBehaviour 
{
	UILabel CounterIntelligenceValue;
	
	void Awake()
	{
		CounterIntelligenceValue = GetComponent<UILabel>();
	}
	
	public void SetCounterIntelligenceValue( int counterIntValue )
	{
		CounterIntelligenceValue.text = "Counter Int: " + counterIntValue.ToString();
	}
}
