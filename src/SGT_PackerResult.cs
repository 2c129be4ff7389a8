/// <summary>
/// Packer outcomes: Success is zero, then three unsuccessful kinds.
/// </summary>
public enum SGT_PackerResult
{
	Success,
	AtlasTooSmall,
	NotEnoughAtlases,
	Unknown
}
