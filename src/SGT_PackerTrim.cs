/// <summary>
/// Packer trim modes: None, Transparent, Colour or Auto, with None zero.
/// </summary>
public enum SGT_PackerTrim
{
	None,
	Transparent,
	Colour,
	Auto
}
