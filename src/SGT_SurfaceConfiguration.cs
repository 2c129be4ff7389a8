/// <summary>
/// Surface layouts: Sphere, the zero value, or Cube.
/// </summary>
public enum SGT_SurfaceConfiguration
{
	Sphere,
	Cube
}
