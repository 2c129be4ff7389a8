/*
 * Supports the online lobby's refresh. It initialises the lobby message handler on start, passes
 * refresh requests to the button or to its main lobby GUI, and lists the names of the machine's
 * Ethernet network interfaces.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.NetworkInformation;

public class OnlineRefreshOnConnect : MonoBehaviour
{
	public RefreshButton RefreshButton;
	
	void Start()
	{
		LobbyMessageHandler.GetCurrentLobbyErrorMessageHandler.Initialize();
	}
	
	public void RefreshTheButton()
	{
		RefreshButton.Response();
	}
	
	public void RefreshOnlineList()
	{
		RefreshButton.MainLobbyGUI.Refresh();
	}
	
	public List<string> net_adapters()
	{
		List<string> retList = new List<string>();
		foreach(NetworkInterface net_if in NetworkInterface.GetAllNetworkInterfaces())
		{
			 // Only interfaces of the Ethernet type are kept, so wireless and loopback adapters
			 // are left out.
			 if (net_if.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
			 	retList.Add(net_if.Name);
		}
		return retList;
	}
}
