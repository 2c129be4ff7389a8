/*
 * Tints the logo texture with the hover color while the pointer is over it, restores the color
 * read at start, and opens a web page when clicked.
 */
using UnityEngine;

public class GreenlightLogoScript : MonoBehaviour
{
	Color m_normal;
	public Color m_hover = new Color(125.0f/255.0f,185.0f/255.0f,72.0f/255.0f);

	void Start()
	{
		m_normal = this.gameObject.GetComponent<UITexture>().color;
	}
	void OnHover(bool hover)
    {
        if (hover)
        {
			this.gameObject.GetComponent<UITexture>().color = m_hover;
        }
        else 
        {
			this.gameObject.GetComponent<UITexture>().color = m_normal;
        }
    }

	void OnClick ()
	{
		Application.OpenURL("http://steamcommunity.com/sharedfiles/filedetails/?id=188283310");
	}

}
