// Blank stand-ins for the art that is not here (textures, meshes, sounds, materials).
using UnityEngine;

namespace GameHost
{
	public static class Placeholders
	{
		public static Texture2D Texture(string name, int width = 4, int height = 4)
		{
			// Only the name and size are set; no pixels are written, and both sides default to 4.
			Texture2D t = new Texture2D(width, height);
			t.name = name;
			return t;
		}

		public static AudioClip Clip(string name, float seconds = 1f) { return new AudioClip(name, seconds); }

		public static Material Material(string name, Color? color = null)
		{
			// Uses the built-in "Diffuse" shader; the colour is applied only when one is passed,
			// so without it the shader's own default colour stays.
			Material m = new Material(Shader.Find("Diffuse"));
			m.name = name;
			if (color.HasValue) m.color = color.Value;
			return m;
		}

		// A unit quad in the xz plane, facing up.
		public static Mesh Quad(string name)
		{
			Mesh m = new Mesh();
			m.name = name;
			m.vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f) };
			m.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
			m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
			m.RecalculateNormals();
			return m;
		}

		// A UV sphere of radius 0.5 (Unity's default sphere size), uv = (longitude, latitude).
		public static Mesh Sphere(string name, int segments = 24, int rings = 12)
		{
			// One extra vertex per row and per ring repeats the seam and the poles so uv can run
			// the full 0 to 1; the defaults give 25 × 13 = 325 vertices.
			Vector3[] v = new Vector3[(segments + 1) * (rings + 1)];
			Vector2[] uv = new Vector2[v.Length];
			for (int r = 0; r <= rings; r++)
				for (int s = 0; s <= segments; s++)
				{
					// r = 0 gives lat 0, the top pole at y = +0.5 and uv.y = 1; r = rings gives
					// lat π, the bottom pole at y = -0.5 and uv.y = 0.
					float lat = Mathf.PI * r / rings, lon = 2f * Mathf.PI * s / segments;
					int i = r * (segments + 1) + s;
					v[i] = new Vector3(Mathf.Sin(lat) * Mathf.Cos(lon), Mathf.Cos(lat), Mathf.Sin(lat) * Mathf.Sin(lon)) * 0.5f;
					uv[i] = new Vector2((float)s / segments, 1f - (float)r / rings);
				}
			// Two triangles per grid cell at six indices each, so the defaults make 24 × 12 × 6 =
			// 1728 indices; b is the vertex one ring below a in the same column.
			int[] tri = new int[segments * rings * 6];
			int k = 0;
			for (int r = 0; r < rings; r++)
				for (int s = 0; s < segments; s++)
				{
					int a = r * (segments + 1) + s, b = a + segments + 1;
					tri[k++] = a; tri[k++] = a + 1; tri[k++] = b;
					tri[k++] = a + 1; tri[k++] = b + 1; tri[k++] = b;
				}
			Mesh m = new Mesh();
			m.name = name;
			m.vertices = v; m.uv = uv; m.triangles = tri;
			m.RecalculateNormals();
			return m;
		}
	}
}
