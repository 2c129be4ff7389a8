/*
 * Pairs a building decal id with its projector so DecalController can find and remove it by id.
 */
using Edelweiss.DecalSystem;
public class DecalProjectorData
{
	public int DecalId;
	public DecalProjector DecalProjector;
	public DecalProjectorData()
	{
	}
}
