/// <summary>
/// Three shader usage levels: never, sometimes or always enabled.
/// </summary>
public enum SGT_ShaderUsage
{
	NeverEnabled,
	SometimesEnabled,
	AlwaysEnabled
}
