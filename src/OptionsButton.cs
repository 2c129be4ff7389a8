/*
 * Toggles the in-game options. One click spawns the prefab under the button's parent at a fixed
 * local position; the next click destroys it and clears the reference, so a later click opens a
 * fresh one.
 */
using UnityEngine;

public class OptionsButton : MonoBehaviour
{
    private GameObject m_mainMenu;

    public GameObject InGameOptionsPrefab;

	void OnClick()
	{
    
        if (m_mainMenu != null)
        {           
            CloseOptions();
        }
        else
        {
            GameObject options = NGUITools.AddChild(gameObject.transform.parent.gameObject, InGameOptionsPrefab);
            options.transform.localPosition = new Vector3(450f, -200f, -4f);
            m_mainMenu = options;
        }
	}

    public void CloseOptions()
    {
                Destroy(m_mainMenu);
        m_mainMenu = null;
    }
}
