// Stand-in for Unity's rendering side (see README): cameras, lights, renderers, materials, textures and meshes keep their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue;
		public Material(Shader shader) { this.shader = shader; color = Color.white; }
		public Material(string contents) : this(new Shader { name = contents }) { }
		public Material(Material source) { shader = source.shader; name = source.name; foreach (KeyValuePair<string, object> kv in source.m_props) m_props[kv.Key] = kv.Value; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public void SetColor(string prop, Color c) { m_props[prop] = c; }
		public Color GetColor(string prop) { object v; return m_props.TryGetValue(prop, out v) && v is Color ? (Color)v : Color.white; }
		public void SetFloat(string prop, float f) { m_props[prop] = f; }
		public float GetFloat(string prop) { object v; return m_props.TryGetValue(prop, out v) && v is float ? (float)v : 0f; }
		public void SetTexture(string prop, Texture t) { m_props[prop] = t; }
		public Texture GetTexture(string prop) { object v; return m_props.TryGetValue(prop, out v) ? v as Texture : null; }
		public bool HasProperty(string prop) { return m_props.ContainsKey(prop); }
		internal override Object CloneAsset() { Material m = new Material(this); return m; }
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

	public class Texture : Object
	{
		internal int m_width, m_height;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width; m_height = height; this.format = format;
			m_pixels = new Color[Math.Max(0, width * height)];
		}
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp) { x = Mathf.Clamp(x, 0, m_width - 1); y = Mathf.Clamp(y, 0, m_height - 1); }
			else { x = ((x % m_width) + m_width) % m_width; y = ((y % m_height) + m_height) % m_height; }
			return y * m_width + x;
		}
		public Color GetPixel(int x, int y) { return m_pixels.Length == 0 ? Color.clear : m_pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color c) { if (m_pixels.Length > 0) m_pixels[Index(x, y)] = c; }
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_width), (int)(v * m_height)); }
		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public void SetPixels(Color[] colors) { m_pixels = (Color[])colors.Clone(); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		internal override Object CloneAsset() { Texture2D t = (Texture2D)base.CloneAsset(); t.m_pixels = (Color[])m_pixels.Clone(); return t; }
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		int[] m_triangles = new int[0];
		Color[] m_colors = new Color[0];
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = (Color[])value.Clone(); } }
		public int vertexCount { get { return m_vertices.Length; } }
		public Bounds bounds
		{
			get
			{
				if (m_vertices.Length == 0) return new Bounds();
				Vector3 lo = m_vertices[0], hi = m_vertices[0];
				foreach (Vector3 v in m_vertices) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}
		public void Clear() { m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_uv = new Vector2[0]; m_triangles = new int[0]; m_colors = new Color[0]; }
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
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && !m_own) { sharedMesh = (Mesh)sharedMesh.CloneAsset(); m_own = true; }
				else if (sharedMesh == null) { sharedMesh = new Mesh(); m_own = true; }
				return sharedMesh;
			}
			set { sharedMesh = value; m_own = true; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true, receiveShadows = true;
		public Material sharedMaterial;
		bool m_own;
		public Material material
		{
			get
			{
				if (sharedMaterial == null) { sharedMaterial = new Material((Shader)null); m_own = true; }
				else if (!m_own) { sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; m_own = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; m_own = true; }
		}
		public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
		public Material[] sharedMaterials { get { return new[] { sharedMaterial }; } set { sharedMaterial = value.Length > 0 ? value[0] : null; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		internal Vector3[] m_positions = new Vector3[0];
		internal float m_startWidth = 1f, m_endWidth = 1f;
		internal Color m_startColor = Color.white, m_endColor = Color.white;
		public void SetVertexCount(int count) { Array.Resize(ref m_positions, count); }
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public void SetWidth(float start, float end) { m_startWidth = start; m_endWidth = end; }
		public void SetColors(Color start, Color end) { m_startColor = start; m_endColor = end; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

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
		public static Camera current { get { return main; } }
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> r = new List<Camera>();
				foreach (GameObject g in GameObject.Live())
					if (g.activeInHierarchy) foreach (Camera c in g.GetComponents<Camera>()) if (c.enabled) r.Add(c);
				return r.ToArray();
			}
		}

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; } }

		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(p.x * r.width + r.x, p.y * r.height + r.y, p.z); }

		// Camera space: +z forward, scale ignored.
		Vector3 ViewportToCamera(Vector3 v, float z)
		{
			float x = v.x * 2f - 1f, y = v.y * 2f - 1f;
			if (orthographic) return new Vector3(x * orthographicSize * aspect, y * orthographicSize, z);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(x * t * aspect * z, y * t * z, z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return transform.position + transform.rotation * ViewportToCamera(v, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (orthographic) return new Vector3(c.x / (orthographicSize * aspect) * 0.5f + 0.5f, c.y / orthographicSize * 0.5f + 0.5f, c.z);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (Math.Abs(c.z) < 1e-9f) c.z = 1e-9f;
			return new Vector3(c.x / (c.z * t * aspect) * 0.5f + 0.5f, c.y / (c.z * t) * 0.5f + 0.5f, c.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : near - transform.position;
			return new Ray(near, dir);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2 }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public float range = 10f, intensity = 1f, spotAngle = 30f;
		public Color color = Color.white;
	}
}
