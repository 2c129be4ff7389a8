using UnityEngine;

/// <summary>
/// Floating label with the name of a player planet's owner, in the owner's orbit colour. It is shown while the
/// planet is highlighted. The label is not a child of the planet, so it follows the planet every frame.
/// </summary>
public class PlanetOwnerNameScript : MonoBehaviour {

	public float HeightAbovePlanet = 10.0f;

	private GameObject m_planet;
	private UILabel m_nameLabel;

	void Awake () {
		m_nameLabel = GetComponent<UILabel>();
	}

	/// <summary>
	/// The owner is not known yet when the planet is created, so the text comes with UpdatePlanetText.
	/// </summary>
	public void Init(GameObject planet){
		m_planet = planet;
		SetVisibility(false);
	}

	void Update () {
		if(m_planet != null){
			// Above the planet's north pole; the planet's scale is its radius.
			transform.position = m_planet.transform.position + Vector3.up * (m_planet.transform.lossyScale.x + HeightAbovePlanet);
			transform.rotation = Camera.main.transform.rotation;
		}
	}

	public void UpdatePlanetText(){
		PlayerData owner = m_planet.GetComponent<CelestialBody>().GetSetPlanetOwner;
		if(owner != null){
			m_nameLabel.text = owner.GetPlayerListName();
			// The orbit colour gives the hue; the label keeps its own alpha, which is its visibility.
			Color ownerColor = m_planet.GetComponent<CelestialBody>().GetOrbitColor();
			ownerColor.a = m_nameLabel.alpha;
			m_nameLabel.color = ownerColor;
		}
	}

	public void SetVisibility(bool state){
		m_nameLabel.alpha = state ? 1.0f : 0.0f;
	}
}
