/*
 * Railgun weapon: init picks the railgun projectile data after base setup, and the launch sound is
 * emitted from the building.
 */
using UnityEngine;

public class BuildingWeaponRailgunScript : BuildingWeaponSystemScript
{

	public override void InitBuilding(PlayerData _buildingOwner)
	{
		base.InitBuilding(_buildingOwner);
		m_projectileDataKey = "projectile_railgun";
	}

	public override void PlayShootingSound()
	{
		SoundManager.GetCurrentSoundManager().PlayWeaponShootinSound(SoundManager.WeaponLaunch.launch_railgun, gameObject);
	}
}
