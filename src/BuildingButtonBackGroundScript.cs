using UnityEngine;

/// <summary>
/// The background sprite of a build menu button.
/// </summary>
public class BuildingButtonBackGroundScript : MonoBehaviour {

	private UISprite m_background;
	private float m_heightBeforeChange;

	void Awake () {
		m_background = GetComponent<UISprite>();
	}

	public void changeButtonBackGround(string spriteName){
		m_heightBeforeChange = transform.localScale.y;
		m_background.spriteName = spriteName;
		m_background.MakePixelPerfect();
	}

	/// <summary>
	/// The top piece of a group is taller than the others, to hold the group's header. Moving it up by half of
	/// what it grew keeps its lower edge on the button's, so it grows upward only.
	/// </summary>
	public void MoveUp(){
		float growth = transform.localScale.y - m_heightBeforeChange;
		transform.localPosition += new Vector3(0, growth / 2.0f, 0);
	}
}
