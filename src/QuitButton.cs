/*
 * Clicking quits the application through Application.Quit.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour
{
	void OnClick()
	{
		Application.Quit();
	}
}
