/*
 * Caches the UILabel on Awake and writes an activation cost into it, such as "Cost: 40".
 */
using UnityEngine;

public class WeaponCostScript : MonoBehaviour {

    UILabel weaponCost;

    void Awake() {
        weaponCost = GetComponent<UILabel>();
    }
	
	public void SetWeaponCostLabel(int activationCost)
	{
        weaponCost.text = "Cost: " + activationCost;
	}

}
