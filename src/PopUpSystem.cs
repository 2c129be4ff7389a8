/*
 * Shows mouse-over tooltips. MouseOverTrigger stores the text, sets a pending flag and calls
 * GUI_Manager's ToolTipDelay with 0.3 seconds. InitToolTip creates the box only if the flag is
 * still set. CleanUp destroys every tooltip box and clears the flag, so CleanUp cancels any
 * tooltip InitToolTip has not yet created.
 */
using UnityEngine;

public class PopUpSystem : MonoBehaviour
{
	public GameObject mouseOver;

	bool m_toolTip;

	string m_messageBuffer = string.Empty;

	float m_tooltipDelay = 0.3f;

	public void MouseOverTrigger(string message)
	{
		m_messageBuffer = message;
		m_toolTip = true;
		GUI_Manager.GetInstance().ToolTipDelay(m_tooltipDelay);
	}

	public void InitToolTip()
	{
		if(m_toolTip)
		{
			GameObject btn = NGUITools.AddChild(gameObject, mouseOver);
			// This uses the same top-down y convention as MouseOverTextBox. MouseOverTextBox reads
			// this position in its Start to detect overflow.
			btn.transform.localPosition = new Vector3(Input.mousePosition.x,-Screen.height+Input.mousePosition.y,0.0f);
			btn.GetComponent<MouseOverTextBox>().InitMouseOverBox(m_messageBuffer);
		}
	}

	
	public void CleanUp()
	{
	
		foreach(Transform child in transform) 
		{
			if(child.GetComponent<MouseOverTextBox>())
			{
				Destroy(child.gameObject);
			}
		}

		m_toolTip = false;
	}

}
