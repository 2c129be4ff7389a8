/*
 * Gives access to the power bar and weapon list components below this object. Each getter searches
 * the children again on every call and caches only the latest result.
 */
using UnityEngine;

public class WeaponSelectUIScript : MonoBehaviour {

    WeaponPowerBarScript m_weaponPowerBar;
    
    public WeaponPowerBarScript GetWeaponPowerBarScript () { 
    m_weaponPowerBar = gameObject.GetComponentInChildren<WeaponPowerBarScript>();
        return m_weaponPowerBar;
    }
    
    WeaponlistController m_weaponlistController;

    public WeaponlistController GetWeaponlistController () {
        m_weaponlistController = gameObject.GetComponentInChildren<WeaponlistController>();
        return m_weaponlistController;
    }
	
}
