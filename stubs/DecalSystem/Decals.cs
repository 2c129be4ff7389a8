// Stand-in for the Edelweiss Decal System's components (Decals, SkinnedDecals, their mesh renderers,
// projector components and groups). Plain: they keep what they are given and draw nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	/// <summary>Holds the renderers of the decal meshes built for it.</summary>
	public class Decals : MonoBehaviour
	{
		[SerializeField] List<DecalsMeshRenderer> m_DecalsMeshRenderers = new List<DecalsMeshRenderer>();

		public DecalsMeshRenderer[] DecalsMeshRenderers { get { return m_DecalsMeshRenderers.ToArray(); } }

		/// <summary>Shows decalsMesh: the first time it has projectors a renderer is added on a child object; every renderer records the projector count.</summary>
		public void UpdateDecalsMeshes(DecalsMesh decalsMesh)
		{
			m_DecalsMeshRenderers.RemoveAll(r => r == null);
			if (decalsMesh.Projectors.Count > 0 && m_DecalsMeshRenderers.Count == 0)
			{
				GameObject child = new GameObject("Decals Mesh Renderer");
				child.transform.parent = transform;
				child.transform.localPosition = Vector3.zero;
				child.transform.localRotation = Quaternion.identity;
				child.transform.localScale = Vector3.one;
				m_DecalsMeshRenderers.Add(AddDecalsMeshRendererComponentToGameObject(child));
			}
			foreach (DecalsMeshRenderer r in m_DecalsMeshRenderers)
				r.ProjectorCount = decalsMesh.Projectors.Count;
		}

		protected virtual DecalsMeshRenderer AddDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
		{
			return a_GameObject.AddComponent<DecalsMeshRenderer>();
		}
	}

	public class DecalsMeshRenderer : MonoBehaviour
	{
		/// <summary>How many projectors the shown decals mesh had at its last update.</summary>
		public int ProjectorCount;
	}

	public class SkinnedDecals : MonoBehaviour
	{
		protected virtual SkinnedDecalsMeshRenderer AddSkinnedDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
		{
			return a_GameObject.AddComponent<SkinnedDecalsMeshRenderer>();
		}
	}

	public class SkinnedDecalsMeshRenderer : MonoBehaviour
	{
	}

	public class DecalProjectorComponent : MonoBehaviour
	{
	}

	public class DecalProjectorGroup : MonoBehaviour
	{
	}

	public class SkinnedDecalProjectorComponent : MonoBehaviour
	{
	}

	public class SkinnedDecalProjectorGroup : MonoBehaviour
	{
	}
}
