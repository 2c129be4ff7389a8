/*
 * A celestial body whose initializer and per-update step only forward to the CelestialBody base.
 */
using UnityEngine;
using Interplanetary;

public class GasPlanetScript : CelestialBody
{

	public GasPlanetScript()
	{
	}
	
	public void InitGasPlanet(Identifier id)
	{
		InitCelestialBody(id);
	}
	
	public override void UpdateCelestialBody()
	{
		base.UpdateCelestialBody();
	}
}
