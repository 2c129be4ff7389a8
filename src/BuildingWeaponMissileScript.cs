/*
 * Missile weapon: init selects the missile projectile data after base setup, and the launch sound
 * plays at the building.
 */
using UnityEngine;

public class BuildingWeaponMissileScript : BuildingWeaponSystemScript
{

	public override void InitBuilding(PlayerData _buildingOwner)
	{
		base.InitBuilding(_buildingOwner);
		m_projectileDataKey = "projectile_missile";
	}

	public override void PlayShootingSound()
	{
		SoundManager.GetCurrentSoundManager().PlayWeaponShootinSound(SoundManager.WeaponLaunch.launch_missile, gameObject);
	}
}
