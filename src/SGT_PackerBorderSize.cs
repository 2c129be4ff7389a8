/// <summary>
/// Packer border widths: none, one pixel, or ten to fifty percent.
/// </summary>
public enum SGT_PackerBorderSize
{
	None,
	OnePixel,
	TenPercent,
	TwentyPercent,
	ThirtyPercent,
	FourtyPercent,
	FiftyPercent
}
