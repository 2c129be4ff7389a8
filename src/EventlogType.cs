/*
 * Drives the event-type icon. SetEventTypeIcon selects the sprite by name, sizes it to the
 * sprite's pixels with MakePixelPerfect and moves it to (7, -7, 0), and SetIconPlacement can then
 * override that position.
 */
using UnityEngine;

public class EventlogType : MonoBehaviour
{
	private UISprite m_eventTypeIcon;

	private void Awake()
	{
		m_eventTypeIcon = GetComponent<UISprite>();
	}

	public void SetEventTypeIcon(string iconName)
	{
		m_eventTypeIcon.spriteName = iconName;
		m_eventTypeIcon.MakePixelPerfect();
		base.gameObject.transform.localPosition = new Vector3(7f, -7f, 0f);
	}

	public void SetIconPlacement(Vector3 placement)
	{
		base.gameObject.transform.localPosition = placement;
	}
}
