/// <summary>
/// Two kinds of shadow occluder: a ring or a planet.
/// </summary>
public enum SGT_ShadowOccluder
{
	Ring,
	Planet
}
