/*
 * Super weapon firing the goo projectile; its sound plays from a temporary object at the inherited
 * aim point, 1.1 times the planet's x scale from its center, removed after 10 seconds.
 */
using UnityEngine;

public class BuildingSuperWeaponMissileScript : BuildingWeaponSystemScript
{


	public override void InitBuilding(PlayerData _buildingOwner)
	{
		base.InitBuilding(_buildingOwner);
		m_projectileDataKey = "projectile_goo";
	}

	public override void PlayShootingSound()
	{
		GameObject _tempAsteroidDiversionPosition = new GameObject("_tempAsteroidDiversionPositionForSoundEffect");
		_tempAsteroidDiversionPosition.transform.position = GetWeaponTargetingPosition();
		SoundManager.GetCurrentSoundManager().PlayWeaponShootinSound(SoundManager.WeaponLaunch.launch_asteroid_diversion, _tempAsteroidDiversionPosition);
		Destroy(_tempAsteroidDiversionPosition, 10f);
	}
}
