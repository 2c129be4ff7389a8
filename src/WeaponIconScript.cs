/*
 * Caches the UISprite on Awake and switches it to the sprite named by type.
 */
using UnityEngine;

public class WeaponIconScript : MonoBehaviour {

    UISprite weaponIcon;

    void Awake() {
        weaponIcon = GetComponent<UISprite>();
    }

     public void SetWeaponIcon(string type)
	{
        weaponIcon.spriteName = type;
	}

}
