/*
 * Celestial body that overrides init and update only to call the base implementations.
 */
using Interplanetary;

public class SunScript : CelestialBody
{
	public override void InitCelestialBody(Identifier id)
	{
		base.InitCelestialBody(id);
	}
	
	public override void UpdateCelestialBody()
	{ 
		base.UpdateCelestialBody();
	}
}
