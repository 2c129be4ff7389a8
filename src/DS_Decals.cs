/*
 * Decals container whose renderer factory override creates its mesh renderers as
 * DS_DecalsMeshRenderer instead of the base renderer type.
 */
using UnityEngine;
using Edelweiss.DecalSystem;
public class DS_Decals : Decals
{
	public DS_Decals() : base()
	{
	}
	
	protected override DecalsMeshRenderer AddDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
	{
		DecalsMeshRenderer components = (DecalsMeshRenderer)a_GameObject.AddComponent<DS_DecalsMeshRenderer>();
		return components;
	}
}
