/*
 * Each prompt button passes its inspector flag to the prompt: true checks the password, false
 * closes the prompt.
 */
using UnityEngine;

public class PasswordAskerButtons : MonoBehaviour
{
	public PasswordAsker PasswordAsker;
	public bool CheckPassword = true;

	void OnClick()
	{
		PasswordAsker.CheckPassword (CheckPassword);
	}
}
