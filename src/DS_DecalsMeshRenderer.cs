/*
 * Renderer subclass that DS_Decals attaches to its mesh objects; it adds no behavior.
 */
using Edelweiss.DecalSystem;
public class DS_DecalsMeshRenderer : DecalsMeshRenderer
{
	public DS_DecalsMeshRenderer() : base()
	{
	}
}
