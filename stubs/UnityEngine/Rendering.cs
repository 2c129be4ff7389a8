// Stand-in for Unity's rendering side (see README): cameras, lights, renderers, materials, textures and meshes keep their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader with the given name, even for a name no shader has; Unity's
		/// Shader.Find returns null when the shader is not found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; color = Color.white; }
		public Material(Material source) { shader = source.shader; name = source.name; foreach (KeyValuePair<string, object> kv in source.m_props) m_props[kv.Key] = kv.Value; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { object v; return m_props.TryGetValue("_MainTex", out v) ? v as Texture : null; } set { m_props["_MainTex"] = value; } }
		public void SetColor(string prop, Color c) { m_props[prop] = c; }
		public Color GetColor(string prop) { object v; return m_props.TryGetValue(prop, out v) && v is Color ? (Color)v : Color.white; }
		internal override Object CloneAsset() { return new Material(this); }
	}

	public class Texture : Object
	{
		internal int m_width, m_height;
		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
	}

	// Pixels wrap around (Unity's default wrap mode, Repeat).
	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public Texture2D(int width, int height)
		{
			m_width = width; m_height = height;
			m_pixels = new Color[Math.Max(0, width * height)];
		}
		int Index(int x, int y) { return (((y % m_height) + m_height) % m_height) * m_width + ((x % m_width) + m_width) % m_width; }
		public Color GetPixel(int x, int y) { return m_pixels.Length == 0 ? new Color() : m_pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color c) { if (m_pixels.Length > 0) m_pixels[Index(x, y)] = c; }
		/// <summary>
		/// Does nothing here, since pixels are read straight from the array; in Unity it uploads
		/// the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		internal override Object CloneAsset() { Texture2D t = (Texture2D)base.CloneAsset(); t.m_pixels = (Color[])m_pixels.Clone(); return t; }
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		int[] m_triangles = new int[0];
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }
		public void Clear() { m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_uv = new Vector2[0]; m_triangles = new int[0]; }
		/// <summary>
		/// Empty here, and there are no bounds to keep; Unity recomputes the mesh's bounding box
		/// from its vertices.
		/// </summary>
		public void RecalculateBounds() { }
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_vertices.Length];
			for (int i = 0; i + 2 < m_triangles.Length; i += 3)
			{
				int a = m_triangles[i], b = m_triangles[i + 1], c = m_triangles[i + 2];
				Vector3 f = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_normals = n;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool m_own;
		// The object's own copy of the shared mesh, made on first use, as in Unity.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = new Mesh();
				else if (!m_own) sharedMesh = (Mesh)sharedMesh.CloneAsset();
				m_own = true;
				return sharedMesh;
			}
			set { sharedMesh = value; m_own = true; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool m_own;
		// The renderer's own copy of the shared material, made on first use, as in Unity.
		public Material material
		{
			get
			{
				if (sharedMaterial == null) sharedMaterial = new Material((Shader)null);
				else if (!m_own) sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
				m_own = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; m_own = true; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.Live())
					if (g.tag == "MainCamera" && g.activeInHierarchy)
					{
						Camera c = g.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		Rect PixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { Rect p = PixelRect; return p.height > 0 ? p.width / p.height : 1f; } }
		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = PixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = PixelRect; return new Vector3(p.x * r.width + r.x, p.y * r.height + r.y, p.z); }

		// Camera space is +z forward; the transform's scale is ignored.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float x = v.x * 2f - 1f, y = v.y * 2f - 1f;
			Vector3 c = orthographic ? new Vector3(x * orthographicSize * aspect, y * orthographicSize, v.z) : new Vector3(x * TanHalfFov * aspect * v.z, y * TanHalfFov * v.z, v.z);
			return transform.position + transform.rotation * c;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (orthographic) return new Vector3(c.x / (orthographicSize * aspect) * 0.5f + 0.5f, c.y / orthographicSize * 0.5f + 0.5f, c.z);
			float z = Math.Abs(c.z) < 1e-9f ? 1e-9f : c.z;
			return new Vector3(c.x / (z * TanHalfFov * aspect) * 0.5f + 0.5f, c.y / (z * TanHalfFov) * 0.5f + 0.5f, c.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}

	public class Light : Behaviour
	{
		public float range = 10f, intensity = 1f;
		public Color color = Color.white;
	}
}
