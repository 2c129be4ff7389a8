/*
 * Skinned renderer subclass created by DS_SkinnedDecals; it adds no behavior.
 */
using Edelweiss.DecalSystem;
public class DS_SkinnedDecalsMeshRenderer : SkinnedDecalsMeshRenderer
{
	public DS_SkinnedDecalsMeshRenderer() : base()
	{
	}
}
