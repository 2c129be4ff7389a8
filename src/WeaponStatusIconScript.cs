/*
 * Caches the UISprite on Awake so that later calls can tint it with a status color.
 */
using UnityEngine;

public class WeaponStatusIconScript : MonoBehaviour {

    UISprite weaponStatusIcon;

    void Awake() {
        weaponStatusIcon = GetComponent<UISprite>();
    }

    public void SetWeaponStatusIconColor(Color statusColor) {
        weaponStatusIcon.color = statusColor;
    }

}
