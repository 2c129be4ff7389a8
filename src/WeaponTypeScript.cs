/*
 * Caches the UILabel on Awake and labels it with a type and serial number, for example "Railgun:
 * #3".
 */
using UnityEngine;

public class WeaponTypeScript : MonoBehaviour {

    UILabel weaponType;
    
    void Awake() {
        weaponType = GetComponent<UILabel>();
    }
    
    public void SetWeaponTypeLabel(string type, int serialNumber)
    {
        weaponType.text = type + ": #" + serialNumber;
    }

}
