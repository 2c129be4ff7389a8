/// <summary>
/// Starfield layouts: on or in a sphere, dome, circle or cube, or an elliptical galaxy.
/// </summary>
public enum SGT_StarfieldDistribution
{
	OnSphere,
	OnDome,
	OnCircle,
	OnCube,
	InSphere,
	InDome,
	InCircle,
	InCube,
	EllipticalGalaxy
}
