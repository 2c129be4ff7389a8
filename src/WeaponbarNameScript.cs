/*
 * Caches the UILabel on Awake and replaces its text with the given weapon name.
 */
using UnityEngine;

public class WeaponbarNameScript : MonoBehaviour {

    UILabel weaponnameLabel;
	
    void Awake() {
        weaponnameLabel= GetComponent<UILabel>();
    }

    public void SetWeaponNameText(string weaponName) {
        weaponnameLabel.text = weaponName;
    }
	
}
