/*
 * Drives a power bar for the weapon being aimed. InitWeaponbarContent reads the weapon's power
 * range and sets the bar's name. Each updateWeaponPowerBar call maps a power into that range,
 * shows it as a percentage and scales the slider foreground to match. Awake must run first so that
 * the full foreground width is captured.
 */
using UnityEngine;

public class WeaponPowerBarScript : MonoBehaviour {

	UISlider WeaponBar;
    GameObject targetingWeapon;
    float maxWidth;
	float minWeaponPower , maxWeaponPower;
    string weaponNameText;
	
	// Use this for initialization
	void Awake () {
		WeaponBar = GetComponent<UISlider>();
		
		if(WeaponBar == null)
		{
			Debug.Log ("Couldn't find Weapon's powerbar");
			return;
		}
        maxWidth = WeaponBar.foreground.localScale.x;
	}

    public void ToggleWeaponPowerbarVisibility(bool visibility) {
        gameObject.SetActive(visibility);
    }

    public void InitWeaponbarContent(GameObject weaponID, string weaponName) {
        targetingWeapon = weaponID;
        weaponNameText = weaponName;
        maxWeaponPower = targetingWeapon.GetComponent<BuildingWeaponSystemScript>().maxShootingPower;
        minWeaponPower = targetingWeapon.GetComponent<BuildingWeaponSystemScript>().minShootingPower;
        this.gameObject.GetComponentInChildren<WeaponbarNameScript>().SetWeaponNameText(weaponNameText);
    }

    public void updateWeaponPowerBar(float power) {
		// For example, min 10, max 50 and power 30 give 0.5; results at or below 0 become 0.01 and
		// results above 1 become 1, so the foreground never scales to zero width.
		float calcPower = ((power-minWeaponPower)/(maxWeaponPower-minWeaponPower));
        if (calcPower <= 0f) {
			calcPower = 0.01f;
        }
        if (calcPower >= 1f) {
            calcPower = 1f;
        }
        this.gameObject.GetComponentInChildren<WeaponbarValueScript>().SetWeaponValue(calcPower);
        WeaponBar.foreground.localScale = new Vector3( maxWidth * calcPower, WeaponBar.foreground.localScale.y, WeaponBar.foreground.localScale.z);
    }
	
}
