/*
 * Toggles an options panel: one click adds the prefab as a child of this button's parent at local
 * origin, and the next click destroys it.
 */
using UnityEngine;

public class MainMenuOptionsButton : MonoBehaviour
{
	public GameObject MainMenuOptionPrefab;
	private GameObject m_mainMenu;
	
	void OnClick()
	{
		if (m_mainMenu != null)
		{
			CloseOptions();
		}
		else
		{
			GameObject _mainMenu = NGUITools.AddChild(transform.parent.gameObject, MainMenuOptionPrefab);
			_mainMenu.transform.localPosition = new Vector3(0, 0, 0);
			m_mainMenu = _mainMenu;
		}
	}

	public void CloseOptions()
	{
		Destroy(m_mainMenu);
		m_mainMenu = null;
	}
}
