using UnityEngine;

/****
 * Script for ColonyShip behaviour.
 ***/

public class ProjectileColonyShipScript : BaseProjectile {

	// Use this for initialization
	void Start () {
	
	}
	// Update is called once per frame
	void Update () {
	
	}	
	/// <summary>
	/// Any collision at all ends the colony ship; no tag or target check is made here.
	/// </summary>
	void OnCollisionEnter (Collision collider) 
	{	
		Debug.Log(gameObject.name + " HIT " + collider.gameObject.name);
		IsAlive = false;
					
	}
}
