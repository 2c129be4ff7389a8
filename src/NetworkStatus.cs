/*
 * Shows network state, port numbers and UPnP status in one label, and switches the lobby's start,
 * join and refresh buttons on or off. Each update method rewrites one section and rebuilds the
 * whole label text. InitUPnPForward uses the stored port numbers, so both port update methods need
 * to run before it.
 */
using UnityEngine;
using Mono.Nat;
using Interplanetary;

public class NetworkStatus : MonoBehaviour
{
	public UILabel NetworkLabel;

	// BoxColliders injected to toggle them on/off.
	public BoxCollider StartGameButton;
	public BoxCollider JoinGameButton;
	public BoxCollider RefreshLobbyButton;
	
	private string m_networkState = string.Empty;
	private string m_upnpStatus = string.Empty;
	private string m_internalEndPoint = string.Empty;
	private string m_externalEndPoint = string.Empty;
	
	private int m_internalPort;
	private int m_externalPort;
	
	void Start()
	{
		// Placeholders are shown until the real values arrive through the update methods.
		m_networkState = "Network status: connecting..\n";
		m_upnpStatus = "UPnP status: detecting..\n";
		m_internalEndPoint = "fetching..\n";
		m_externalEndPoint = "fetching..\n";
		
		updateLabel ();
		
		// Turn off interactability until Network and UPnP status has been indicated.
		SetButtonStates (false);
	}
	
	void updateLabel()
	{			
		// Every section ends in a newline, so the label shows one line each: network state,
		// internal port, external port, UPnP status.
		NetworkLabel.text = m_networkState +
			m_internalEndPoint +
			m_externalEndPoint +
			m_upnpStatus;
	}
	
	public void InitUPnPForward()
	{
		// The UPnP setting is stored as a float, and any value above zero counts as enabled.
		if(PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.network_upnp.ToString()) > 0)
		{
			if(UPnPForwarder.GetUPnPStatus())
			{
				// Maps the external port to the internal one. If neither port has been set, both
				// are 0.
				UPnPForwarder.ForwardPort(m_externalPort, m_internalPort);	
			}
			else
			{
				UpdateUPnPStatus("Router/Modem: UPnP portforwarding not enabled / not supported.");
			}
		}
		else
		{
			// No upnp from settings than disabled.
			UpdateUPnPStatus("Disabled");
		}
	}
	
	public void SetButtonStates(bool status)
	{
		// Toggle button behaviour.
		StartGameButton.enabled = status;
		// Turning off the collider stops clicks, and the UIButton colour is updated to match the
		// new state.
		StartGameButton.gameObject.GetComponent<UIButton>().UpdateColor (status, true);
		
		JoinGameButton.enabled = status;
		JoinGameButton.gameObject.GetComponent<UIButton>().UpdateColor (status, true);
		
		RefreshLobbyButton.enabled = status;
		RefreshLobbyButton.gameObject.GetComponent<UIButton>().UpdateColor(status, true);
	}
	
	public void UpdateNetworkStatus(string networkStatus)
	{
		m_networkState = "Network status: " + networkStatus + "\n";
		updateLabel ();
	}
	
	public void UpdateUPnPStatus(string upnpStatus)
	{
		m_upnpStatus = "UPnP status: " + upnpStatus + "\n";
		updateLabel ();
	}
	
	public void UpdateInternalEndPoint(int _internalPort)
	{
		m_internalPort = _internalPort;
		m_internalEndPoint = "Internal port: " + m_internalPort + "\n";
		updateLabel ();
	}
	
	public void UpdateExternalEndPoint(int _externalPort)
	{
		m_externalPort = _externalPort;
		m_externalEndPoint = "External port: " + m_externalPort + "\n";
		updateLabel ();
	}
}
