/*
 * Holds the password typed for a session. It always starts empty and, unlike the name fields, is
 * never saved to preferences.
 */
using UnityEngine;
using System.Collections.Generic;

public class SessionPassword : MonoBehaviour
{
	public UILabel SessionPasswordInput;
	public PasswordAsker PasswordAsker;
	
	private string m_sessionPassword = string.Empty;
	
	private Color m_startingColor;
	
	void Awake()
	{
		m_startingColor = SessionPasswordInput.color;
	}
	
	void Start()
	{
		SessionPasswordInput.text = string.Empty;
		m_sessionPassword = SessionPasswordInput.text;
	}
	
	public string GetSessionPassword()
	{
		OnSubmit();
		
		return m_sessionPassword;
	}
	
	void OnClick()
	{
		// The prompt link is optional. When it is set, clicking the field clears the last check
		// result.
		if(PasswordAsker != null) {
			PasswordAsker.ResetPasswordField();	
		}
	}
	
	private void OnSubmit()
	{
		// Everything from the first '|' onward is dropped, so "abc|d" becomes "abc".
		if(SessionPasswordInput.text.IndexOf('|') >= 0)
		{
			SessionPasswordInput.text = SessionPasswordInput.text.Remove(SessionPasswordInput.text.IndexOf('|'));
		}
		
		m_sessionPassword = SessionPasswordInput.text;
		
		SessionPasswordInput.color = m_startingColor;
	}
}
