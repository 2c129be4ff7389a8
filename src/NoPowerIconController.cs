using UnityEngine;

/// <summary>
/// A warning icon on a building's world icon that flashes while a visible building has no power.
/// </summary>
public class NoPowerIconController : MonoBehaviour {

	/// <summary>
	/// Flashes per second.
	/// </summary>
	public float FlashSpeed = 1.0f;

	private UISprite m_noPowerIcon;
	private bool m_isFlashing;
	private float m_flashTimer;
	private float m_visibility = 1.0f;

	void Awake () {
		m_noPowerIcon = GetComponent<UISprite>();
	}

	void Update () {
		if(m_isFlashing){
			m_flashTimer += Time.deltaTime * FlashSpeed;
			updateAlpha();
		}
	}

	public void SetPowerStatus(bool isPowered, bool isVisible){
		m_isFlashing = !isPowered && isVisible;
		updateAlpha();
	}

	/// <summary>
	/// Hides the icon with the rest of the building's icons; a flashing icon keeps flashing underneath.
	/// </summary>
	public void Setvisibility(float amount){
		m_visibility = amount;
		updateAlpha();
	}

	private void updateAlpha(){
		float flash = 0.0f;
		if(m_isFlashing){
			// Fades in and out once per flash: 0 at the start, 1 at the middle.
			flash = Mathf.PingPong(m_flashTimer * 2.0f, 1.0f);
		}
		m_noPowerIcon.alpha = flash * m_visibility;
	}
}
