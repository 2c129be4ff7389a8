/// <summary>
/// Border fill modes for packing: transparent, clamped or repeated.
/// </summary>
public enum SGT_PackerBorder
{
	Transparent,
	Clamp,
	Repeat
}
