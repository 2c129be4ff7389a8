/*
 * Celestial body whose init and update methods only call the CelestialBody base versions.
 */
using Interplanetary;

public class RockyPlanetScript : CelestialBody
{
	public void InitRockyPlanet(Identifier id)
	{		
		base.InitCelestialBody(id);
	}
		
	public override void UpdateCelestialBody()
	{
		base.UpdateCelestialBody();
	}
}
