/*
 * Places a tooltip box near the mouse and keeps it following the mouse every frame. Coordinates
 * are scaled from screen pixels to the GUI manager's standard resolution. Start measures the
 * background once and decides whether the box would overflow right or bottom. Update then shifts
 * the box left by its width and/or up by its height. Tutorial boxes skip the following entirely.
 */
using UnityEngine;

public class MouseOverTextBox : MonoBehaviour
{

	float backgroundWidth;
	float backgroundHeight;
	bool overBorderX;
	bool overBorderY;

	bool tutorial;

	Vector2 m_standardResolution;

	float m_scaleWidth;
	float m_scaleHeight;
	float m_scaleScreenWidth;
	float m_scaleScreenHeight;

	float m_scaleMouseX;
	float m_scaleMouseY;

	float m_scaleBGWidth;
	float m_scaleBGHeight;

	void Start()
	{
		backgroundWidth = transform.parent.GetComponentInChildren<MouseOverBackground>().GetbackgroundWidth();
		backgroundHeight = transform.parent.GetComponentInChildren<MouseOverBackground>().GetBackgroundHeight();

		m_standardResolution = GUI_Manager.GetInstance().GetStandardResolution();



		m_scaleWidth = m_standardResolution.x / Screen.width;
		m_scaleHeight = m_standardResolution.y / Screen.height;

		// This always equals the standard resolution, for example 1920 wide whatever the screen.
		m_scaleScreenWidth	=	Screen.width * m_scaleWidth;
		m_scaleScreenHeight	=	Screen.height * m_scaleHeight;
		
		m_scaleBGWidth	=	backgroundWidth * m_scaleWidth;
		m_scaleBGHeight	=	backgroundHeight * m_scaleHeight;

		// The check uses the box's initial local position, which PopUpSystem sets from raw mouse
		// pixels.
		if((m_scaleBGWidth + transform.localPosition.x) > Screen.width)
		{
			overBorderX = true;
		}

		if((m_scaleBGHeight - transform.localPosition.y) > Screen.height)
		{
			overBorderY = true;
		}
		// Calling Update here places the box correctly on its first frame.
		Update();


	}

	void Update()
	{
		if(tutorial)
		{
		
			return;
		}

		// For example, with a standard width of 1920 on a 1280 screen, mouse x 640 maps to 960.
		m_scaleMouseX	=	Input.mousePosition.x / Screen.width * m_standardResolution.x;
		m_scaleMouseY	=	Input.mousePosition.y / Screen.height * m_standardResolution.y;

		if(overBorderX && overBorderY)
		{
			// The y axis runs downward from the top, so y = mouse height minus full screen height.
			// Adding the background height moves the box up.
			gameObject.transform.localPosition = new Vector3(m_scaleMouseX - backgroundWidth,-m_scaleScreenHeight+m_scaleMouseY+backgroundHeight,-4.0f);
		}
		else if(overBorderX)
		{
			gameObject.transform.localPosition = new Vector3(m_scaleMouseX - backgroundWidth,-m_scaleScreenHeight+m_scaleMouseY,-4.0f);
		}
		else if(overBorderY)
		{
			gameObject.transform.localPosition = new Vector3(m_scaleMouseX,-m_scaleScreenHeight+m_scaleMouseY+backgroundHeight,-4.0f);
		}
		else
		{
			// When there is no overflow, the box is offset right by 1% of the standard width. z =
			// -4 keeps it in front.
			gameObject.transform.localPosition = new Vector3(m_scaleMouseX +m_scaleScreenWidth/100f,-m_scaleScreenHeight+m_scaleMouseY,-4.0f);
		}
	}

	public void InitMouseOverBox(string content)
	{
		mouseOverContent btn = gameObject.GetComponentInChildren<mouseOverContent>();
		if (btn != null)
		{
			btn.SetMouseOverContent(content);
		}
	}

	public void InitTutorialBox(string content)
	{
		gameObject.GetComponentInChildren<mouseOverContent>().SetMouseOverContentTutorial(content);

		tutorial = true;
	}

	public void removeElement()
	{
		Destroy(gameObject);
	}
}
