using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A row of icons on a building's world icon, one per power grid connector: the connectors in use in one colour,
/// the free ones in another.
/// </summary>
public class PowerConnectorIcons : MonoBehaviour {

	public GameObject ConnectorIcon;
	public float IconGap = 10.0f;
	public Color UsedConnectorColor = Color.yellow;
	public Color FreeConnectorColor = Color.gray;

	private List<UISprite> m_connectorIcons = new List<UISprite>();
	private float m_visibility = 1.0f;

	/// <summary>
	/// Replaces the icons with a row of the given number of connectors.
	/// </summary>
	public void CreatePowerConnectorIcons(int connectors, int freeConnectors){
		for (int i = 0; i < m_connectorIcons.Count; i++) {
			Destroy(m_connectorIcons[i].gameObject);
		}
		m_connectorIcons.Clear();

		for (int i = 0; i < connectors; i++) {
			GameObject icon = NGUITools.AddChild(this.gameObject, ConnectorIcon);
			icon.transform.localPosition = new Vector3(IconGap * i, 0, 0);
			m_connectorIcons.Add(icon.GetComponent<UISprite>());
		}
		UpdatePowerConnectorIcons(connectors, freeConnectors);
	}

	/// <summary>
	/// Recolours the row; a building may ask before the row was made, or with another number of connectors after
	/// an upgrade, and then the row is made anew.
	/// </summary>
	public void UpdatePowerConnectorIcons(int connectors, int freeConnectors){
		if(m_connectorIcons.Count != connectors){
			CreatePowerConnectorIcons(connectors, freeConnectors);
			return;
		}
		int usedConnectors = connectors - freeConnectors;
		for (int i = 0; i < m_connectorIcons.Count; i++) {
			m_connectorIcons[i].color = i < usedConnectors ? UsedConnectorColor : FreeConnectorColor;
			m_connectorIcons[i].alpha = m_visibility;
		}
	}

	public void Setvisibility(float amount){
		m_visibility = amount;
		for (int i = 0; i < m_connectorIcons.Count; i++) {
			m_connectorIcons[i].alpha = m_visibility;
		}
	}
}
