// Stand-in for the Edelweiss Decal System's mesh side (DecalProjector, DecalsMesh, DecalsMeshCutter,
// ProjectorRotationUtility). Plain: a decals mesh keeps its projectors; no geometry is
// cut or projected.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	/// <summary>A decal projection box: pose and scale, the culling angle, the offset along the surface normal and the decal texture rectangles.</summary>
	public class DecalProjector
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Scale;
		public float CullingAngle;
		public float MeshOffset;
		public int UV1RectangleIndex;
		public int UV2RectangleIndex;

		public DecalProjector(Vector3 a_Position, Quaternion a_Rotation, Vector3 a_Scale, float a_CullingAngle, float a_MeshOffset, int a_UV1RectangleIndex, int a_UV2RectangleIndex)
		{
			Position = a_Position;
			Rotation = a_Rotation;
			Scale = a_Scale;
			CullingAngle = a_CullingAngle;
			MeshOffset = a_MeshOffset;
			UV1RectangleIndex = a_UV1RectangleIndex;
			UV2RectangleIndex = a_UV2RectangleIndex;
		}
	}

	/// <summary>The decals of one Decals object: its projectors, newest last. Adding meshes builds no geometry here.</summary>
	public class DecalsMesh
	{
		readonly Decals m_Decals;
		readonly List<DecalProjector> m_Projectors = new List<DecalProjector>();

		public DecalsMesh(Decals a_Decals) { m_Decals = a_Decals; }

		public Decals Decals { get { return m_Decals; } }
		public List<DecalProjector> Projectors { get { return m_Projectors; } }

		public void AddProjector(DecalProjector a_Projector)
		{
			if (a_Projector != null && !m_Projectors.Contains(a_Projector)) m_Projectors.Add(a_Projector);
		}

		public void RemoveProjector(DecalProjector a_Projector) { m_Projectors.Remove(a_Projector); }

		public void Add(Mesh a_Mesh, Matrix4x4 a_WorldToMeshMatrix, Matrix4x4 a_MeshToWorldMatrix) { }

		public void OffsetActiveProjectorVertices() { }
	}

	public class DecalsMeshCutter
	{
		public void CutDecalsPlanes(DecalsMesh a_DecalsMesh) { }
	}

	public static class ProjectorRotationUtility
	{
		/// <summary>
		/// The rotation of a projector that projects along a_Forward: its local -y axis points along
		/// a_Forward (its local y scale is the projection depth), and its local z axis points as near
		/// a_Upwards as that allows.
		/// </summary>
		public static Quaternion ProjectorRotation(Vector3 a_Forward, Vector3 a_Upwards)
		{
			Vector3 down = a_Forward.normalized;
			Vector3 z = a_Upwards - Vector3.Dot(a_Upwards, down) * down;
			if (z.sqrMagnitude < 1e-8f)
			{
				Vector3 other = Mathf.Abs(down.z) < 0.9f ? Vector3.forward : Vector3.right;
				z = other - Vector3.Dot(other, down) * down;
			}
			return Quaternion.LookRotation(z.normalized, -down);
		}
	}
}
