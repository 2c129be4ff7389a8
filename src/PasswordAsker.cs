/*
 * Password prompt used before joining a session. After InitPasswordAsker supplies the selected
 * session and the join button, CheckPassword(true) compares the typed password and joins on a
 * match. CheckPassword(false) destroys the prompt.
 */
using UnityEngine;

public class PasswordAsker : MonoBehaviour
{
	public SessionPassword passwordField;
	public UILabel password_check_field;
	
	public Color Successful;
	public Color Failed;
	
	private SessionSelector m_session;
	private JoinGameButton m_button;
	
	public void InitPasswordAsker(SessionSelector session, JoinGameButton _joinButton)
	{
		m_session = session;
		m_button = _joinButton;
	}
	
	public void ResetPasswordField()
	{
		passwordCheckfieldContent(string.Empty, Color.white);
	}
	
	public void CheckPassword(bool check)
	{
		if (check)
		{
			// Reading the password runs SessionPassword's submit step, which cuts the text at the
			// first '|'.
			string password = passwordField.GetSessionPassword();
			
			if (m_session.CheckPassword(password))
			{
				passwordCheckfieldContent("Correct!", Successful);
				m_button.JoinSelectedSession();
			}
			else
			{
				// A wrong password leaves the prompt open so the user can try again.
				passwordCheckfieldContent("Wrong password!", Failed);
			}
		}
		else
		{
			NGUITools.Destroy(gameObject);
		}
	}
	
	private void passwordCheckfieldContent(string _content, Color color)
	{
		password_check_field.text = _content;
		password_check_field.color = color;
	}
}
