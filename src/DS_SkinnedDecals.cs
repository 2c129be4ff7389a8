/*
 * Skinned decals container whose renderer factory override attaches DS_SkinnedDecalsMeshRenderer
 * components and returns them as the base skinned renderer type.
 */
using UnityEngine;
using Edelweiss.DecalSystem;
public class DS_SkinnedDecals : SkinnedDecals
{
	public DS_SkinnedDecals() : base()
	{
	}
	
	protected override SkinnedDecalsMeshRenderer AddSkinnedDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
	{
		SkinnedDecalsMeshRenderer components = (SkinnedDecalsMeshRenderer)a_GameObject.AddComponent<DS_SkinnedDecalsMeshRenderer>();
		return components;
	}
}
