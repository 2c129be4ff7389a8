/// <summary>
/// Square sizes whose numeric values equal their side, powers of two from 32 to 2048.
/// </summary>
public enum SGT_SquareSize
{
	Square32 = 32,
	Square64 = 64,
	Square128 = 128,
	Square256 = 256,
	Square512 = 512,
	Square1024 = 1024,
	Square2048 = 2048
}
