/*
 * Solar-laser super weapon: init sets its projectile data key, and both the firing sound and the
 * aim point are placed out at the sun instead of at the building.
 */
using UnityEngine;

public class BuildingSuperWeaponLaserScript : BuildingWeaponSystemScript
{
	public Vector3 WeaponLaunchPosition = Vector3.zero;


	public override void InitBuilding(PlayerData _buildingOwner)
	{
		base.InitBuilding(_buildingOwner);
		m_projectileDataKey = "projectile_solaser";
	}

	public override void PlayShootingSound()
	{
		// A temporary object carries the sound at the aim point and is destroyed after 10 seconds.
		GameObject _tempSolarLaserPosition = new GameObject("_tempSuperLaserPositionForSoundEffect");
		_tempSolarLaserPosition.transform.position = GetWeaponTargetingPosition();
		SoundManager.GetCurrentSoundManager().PlayWeaponShootinSound(SoundManager.WeaponLaunch.launch_solar_laser, _tempSolarLaserPosition);
		Destroy(_tempSolarLaserPosition, 10f);
	}

	public override Vector3 GetWeaponTargetingPosition()
	{
		Vector3 tgtPos = Vector3.zero;
		Vector3 buildingOwnerPlanetPosition = m_buildingOwnerPlayer.GetPlayerPlanet().transform.position;
		Vector3 sunPosition = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetSun().transform.position;
		float sunRadius = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetSun().transform.lossyScale.x;

		tgtPos = transform.position - buildingOwnerPlanetPosition;
		tgtPos.y = 0;
		tgtPos.Normalize();
		// Distance from the sun is its x scale times the projectile's orbit range, e.g. 10 × 2 =
		// 20, along the flattened planet-to-building direction.
		tgtPos *= (sunRadius * (ProjectilePreFab.GetComponent<ProjectileSuperLaserScript>().m_orbitRange));
		

		tgtPos += sunPosition;


		return tgtPos;
	}
}
