/*
 * On awake, makes sure a tagged transition-storage object exists, instantiating the prefab when
 * none is found.
 */
using UnityEngine;

public class HotseatMainLobby : MonoBehaviour {
	public GameObject TransitionStoragePrefab;
	
	void Awake ()
	{
		GameObject transitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		if(transitionStorage == null)
		{
			Instantiate(TransitionStoragePrefab);
			transitionStorage = GameObject.FindWithTag("LobbyTransitionStorage");
		}
	}
}
