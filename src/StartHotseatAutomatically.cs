/*
 * Starts a hotseat game once, on the first Update after Start.
 */
using UnityEngine;

public class StartHotseatAutomatically : MonoBehaviour {

	public HotseatButton HotseatButton;

	bool m_gameStarted;

	void Start () {
		m_gameStarted = false;
	}
	
	void Update () {
		if (m_gameStarted == false) {
			// Set before the call so later frames skip it.
			m_gameStarted = true;
			HotseatButton.StartHotseatGame();
		}
	}
}
