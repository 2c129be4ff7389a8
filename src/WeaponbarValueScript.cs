/*
 * Shows a 0 to 1 power fraction as a whole percent: 0.456 becomes 45.6, rounds to 46, and displays
 * as "power: 46 %".
 */
using UnityEngine;

public class WeaponbarValueScript : MonoBehaviour {
	
	UILabel weaponValueLabel;

    void Awake() {
        weaponValueLabel = GetComponent<UILabel>();
    }

    public void SetWeaponValue(float shootingPower) {
		shootingPower*=100;
		shootingPower = Mathf.Round(shootingPower * 1f) / 1f;
        weaponValueLabel.text = "power: " + shootingPower.ToString() + " %";
    }
}
