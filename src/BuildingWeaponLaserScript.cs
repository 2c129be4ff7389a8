/*
 * Laser weapon: init selects the laser projectile data, and the launch sound plays at the building
 * itself.
 */
using UnityEngine;

public class BuildingWeaponLaserScript : BuildingWeaponSystemScript
{

	public override void InitBuilding(PlayerData _buildingOwner)
	{
		base.InitBuilding(_buildingOwner);
		m_projectileDataKey = "projectile_laser";
	}

	public override void PlayShootingSound()
	{
		SoundManager.GetCurrentSoundManager().PlayWeaponShootinSound(SoundManager.WeaponLaunch.launch_laser, gameObject);
	}
}
