/*
 * Drives the lifetime of one on-screen message. Each UpdateErrorMessageTimer call advances a
 * timer: once it reaches the fade point the icon and label fade, and once it reaches the alive
 * time the message reports itself expired for its owner to remove. Immortal messages never advance
 * past fading until dismissed.
 */
using UnityEngine;

public class ErrorMessageButton : MonoBehaviour 
{
	string m_errorMessage = string.Empty;

	float m_deathTimer;
	/// <summary>
	/// Before SetMessageAliveTimer this is the fade length. Afterwards it is the time at which
	/// fading starts.
	/// </summary>
	float m_fadeTimer = 0.75f;
	float m_deathDelay;
	float m_fadeAmount = 1.0f;
	float m_fadeSpeed = 1.0f;


	bool m_expiredMessage;
	bool m_startFading;

	bool m_tutorialMessage;

	int m_myPosition;

	public void SetMessage(string message)
	{
		m_errorMessage = message;
		gameObject.GetComponentInChildren<GenericLabelScript>().SetLabelText(m_errorMessage);
	}

	public void SetListPosition(int listPosition)
	{
		m_myPosition = listPosition;
	}

	public int GetListPosition()
	{
		return m_myPosition;
	}

	public string GetMessage()
	{
		return m_errorMessage;
	}

	public void SetMessageAliveTimer(float aliveTimer)
	{
		m_deathDelay = aliveTimer;
		// With an alive time of 1.5, fading starts at 0.75 and the message expires at 1.5. At
		// speed 1.0 the alpha drops from 1 to about 0.25 over that span. This should be called
		// once, because each call subtracts again.
		m_fadeTimer = m_deathDelay - m_fadeTimer;
	}

	public void SetAsImmortal()
	{
		m_tutorialMessage = true;
	}

	/// <summary>
	/// Jumps to the fade start, so fading begins on the next update.
	/// </summary>
	public void MarkAsDead()
	{
		m_deathTimer = m_fadeTimer;
		m_tutorialMessage = false;
	}

	/// <summary>
	/// This restarts the countdown and restores full alpha, but leaves m_expiredMessage as it is.
	/// </summary>
	public void ResetMessage()
	{
		m_deathTimer = 0.0f;
		m_startFading = false;
		m_fadeAmount = 1.0f;
		fadeButton();
	}

	public void UpdateErrorMessageTimer()
	{
		m_deathTimer += 1.0f * Time.deltaTime;

		// Immortal messages still count time, but never fade or expire.
		if(!m_tutorialMessage)
		{

			if(m_deathTimer >= m_fadeTimer)
			{	
				m_startFading = true;

			}
			
			if(m_deathTimer >= m_deathDelay)
			{
				m_expiredMessage = true;
			}


			if(m_startFading)
			{

				fadeButton();
			}
		}
	}

	public bool IsExpired()
	{
		return m_expiredMessage;
	}

	void fadeButton()
	{
		m_fadeAmount -= m_fadeSpeed * Time.deltaTime;
		gameObject.GetComponentInChildren<GeneralIconScript>().ChangeSpriteAlpha(m_fadeAmount);
		gameObject.GetComponentInChildren<GenericLabelScript>().ChangeLabelAlpha(m_fadeAmount);
	}

	void OnClick()
	{
		if (UICamera.currentTouchID == -2) // it's a right click
		{		
			SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.promt_close);
			m_deathTimer = m_fadeTimer;

			// A right-click fades four times faster, so alpha reaches 0 about 0.25 seconds after
			// fading starts.
			m_fadeSpeed = 4.0f;

			if(m_tutorialMessage)
			{
				// An immortal message restarts from 0 instead, so it shows for the full fade delay
				// before fading quickly.
				m_deathTimer = 0.0f;
			}


			m_tutorialMessage = false;
		}
	}
}
