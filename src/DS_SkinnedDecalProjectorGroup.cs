/*
 * Skinned projector group subclass that only calls the base constructor.
 */
using Edelweiss.DecalSystem;
public class DS_SkinnedDecalProjectorGroup : SkinnedDecalProjectorGroup
{
	public DS_SkinnedDecalProjectorGroup() : base()
	{
	}
}
