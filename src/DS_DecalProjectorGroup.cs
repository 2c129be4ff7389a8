/*
 * Subclass of the decal projector group that only forwards to the base constructor.
 */
using Edelweiss.DecalSystem;
public class DS_DecalProjectorGroup : DecalProjectorGroup
{
	public DS_DecalProjectorGroup() : base()
	{
	}
}
