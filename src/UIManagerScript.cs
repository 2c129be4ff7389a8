/*
 * Holds one inspector flag per UI view and has no behaviour of its own.
 */
using UnityEngine;

public class UIManagerScript : MonoBehaviour {

	public bool Actionview;
	public bool Buildview;
	public bool Colonyview;
	public bool Intelligenceview;
	public bool Optionsview;
	public bool Overview;
	public bool Targetingview;
	public bool TechTreeview;
	public bool WaitingRemotePlayersView;
}
