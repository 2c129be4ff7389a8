// Stand-in for Space Graphics Toolkit's SGT_Planet: a planet component whose surface mesh can be read
// through SurfaceMesh.GetMultiMesh(0).GetMesh(0).SharedMesh. Draws nothing. The surface mesh is what a
// host or scene assigns (SetSurfaceMesh), by default a UV sphere of radius 1 (the planet's scale is its
// radius), so a MeshCollider built from it is hit where the planet's sphere is.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SGT_Planet : MonoBehaviour
{
	[SerializeField] SGT_SurfaceMultiMesh surfaceMesh;

	public SGT_SurfaceMultiMesh SurfaceMesh
	{
		get
		{
			if (surfaceMesh == null) surfaceMesh = new SGT_SurfaceMultiMesh(SGT_Mesh.CreateSphere(1f, 32, 16));
			return surfaceMesh;
		}
	}

	public void SetSurfaceMesh(Mesh mesh) { surfaceMesh = new SGT_SurfaceMultiMesh(mesh); }
}

/// <summary>The planet surface split into parts, each made of meshes; here one part with one mesh.</summary>
[Serializable]
public class SGT_SurfaceMultiMesh
{
	[SerializeField] List<SGT_MultiMesh> multiMeshes = new List<SGT_MultiMesh>();

	SGT_SurfaceMultiMesh() { }
	public SGT_SurfaceMultiMesh(Mesh mesh) { multiMeshes.Add(new SGT_MultiMesh(mesh)); }

	public SGT_MultiMesh GetMultiMesh(int index) { return multiMeshes[index]; }
}

[Serializable]
public class SGT_MultiMesh
{
	[SerializeField] List<SGT_Mesh> meshes = new List<SGT_Mesh>();

	SGT_MultiMesh() { }
	public SGT_MultiMesh(Mesh mesh) { meshes.Add(new SGT_Mesh(mesh)); }

	public SGT_Mesh GetMesh(int index) { return meshes[index]; }
}

[Serializable]
public class SGT_Mesh
{
	[SerializeField] Mesh sharedMesh;

	SGT_Mesh() { }
	public SGT_Mesh(Mesh mesh) { sharedMesh = mesh; }

	public Mesh SharedMesh { get { return sharedMesh; } }

	/// <summary>A UV sphere centred on the origin: u runs once round the equator, v from the south pole (0) to the north pole (1).</summary>
	internal static Mesh CreateSphere(float radius, int segments, int rings)
	{
		Vector3[] vertices = new Vector3[(segments + 1) * (rings + 1)];
		Vector2[] uv = new Vector2[vertices.Length];
		for (int r = 0; r <= rings; ++r)
		{
			float lat = Mathf.PI * r / rings - Mathf.PI * 0.5f;
			for (int s = 0; s <= segments; ++s)
			{
				float lon = 2f * Mathf.PI * s / segments;
				int i = r * (segments + 1) + s;
				vertices[i] = new Vector3(Mathf.Cos(lat) * Mathf.Cos(lon), Mathf.Sin(lat), Mathf.Cos(lat) * Mathf.Sin(lon)) * radius;
				uv[i] = new Vector2((float)s / segments, (float)r / rings);
			}
		}
		int[] triangles = new int[segments * rings * 6];
		int t = 0;
		for (int r = 0; r < rings; ++r)
		{
			for (int s = 0; s < segments; ++s)
			{
				int a = r * (segments + 1) + s, b = a + segments + 1;
				// Clockwise seen from outside, Unity's front face.
				triangles[t++] = a; triangles[t++] = b; triangles[t++] = a + 1;
				triangles[t++] = a + 1; triangles[t++] = b; triangles[t++] = b + 1;
			}
		}
		Mesh mesh = new Mesh();
		mesh.name = "SGT_Planet surface";
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}
}
