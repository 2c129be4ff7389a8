// Stand-in for Unity's GameObject (see README): name, tag, layer, active state, components, lookups and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Every object created and not yet destroyed, in creation order (prefab templates too; see Live()).
		internal static readonly List<GameObject> s_all = new List<GameObject>();
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true, m_keepOnLoad, m_prefab;
		readonly Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			s_all.Add(this);
		}

		/// <summary>
		/// Any string is accepted here, so CompareTag and the tag searches simply compare strings;
		/// Unity throws when a tag is set or looked up that is not defined in its tag manager.
		/// </summary>
		public string tag { get; set; }
		/// <summary>
		/// Any int is stored here; Unity only takes layers 0 to 31 and logs an error for other
		/// values.
		/// </summary>
		public int layer { get; set; }
		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
		}
		public bool CompareTag(string t) { return tag == t; }

		// Part of the running scene: not destroyed and not inside a prefab template.
		internal bool IsLive { get { return !m_destroyed && !m_transform.root.gameObject.m_prefab; } }
		internal static List<GameObject> Live()
		{
			List<GameObject> r = new List<GameObject>(s_all.Count);
			foreach (GameObject g in s_all) if (g.IsLive) r.Add(g);
			return r;
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			List<MonoBehaviour> before = PlayerLoop.RunningBehaviours(this);
			m_activeSelf = value;
			PlayerLoop.ActivationChanged(this, before);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		// By class name, as Unity 4 allows: engine classes first, then the game's.
		public Component AddComponent(string className)
		{
			Type t = typeof(GameObject).Assembly.GetType("UnityEngine." + className);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if (t == null) t = a.GetType(className);
			if (t == null) { Debug.LogError("Can't add component because class '" + className + "' doesn't exist!"); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.m_gameObject = this;
			m_components.Add(c);
			foreach (RequireComponent r in t.GetCustomAttributes<RequireComponent>(true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			PlayerLoop.Added(c);
			return c;
		}

		public Component GetComponent(Type t)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type t)
		{
			List<Component> r = new List<Component>();
			foreach (Component c in m_components) if (!c.m_destroyed && t.IsInstanceOfType(c)) r.Add(c);
			return r.ToArray();
		}
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

		public Component GetComponentInChildren(Type t)
		{
			Component[] all = GetComponentsInChildren(t, false);
			return all.Length > 0 ? all[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			Collect(this, t, includeInactive, r);
			return r.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }
		static void Collect(GameObject g, Type t, bool inactive, List<Component> r)
		{
			if (!inactive && !g.m_activeSelf) return;
			r.AddRange(g.GetComponents(t));
			foreach (Transform c in g.m_transform.m_children) Collect(c.gameObject, t, inactive, r);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!PlayerLoop.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (Transform t = m_transform; t != null; t = t.m_parent) any |= PlayerLoop.Send(t.gameObject, method, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (Transform t in GetComponentsInChildren<Transform>()) any |= PlayerLoop.Send(t.gameObject, method, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}
		public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }

		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			string[] parts = path.Split('/');
			foreach (GameObject g in Live())
			{
				if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
				Transform t = g.m_transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.m_parent; ok = t != null && t.name == parts[i]; }
				if (ok && (!name.StartsWith("/") || t.m_parent == null)) return g;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Live()) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject g in Live()) if (g.tag == tag && g.activeInHierarchy) r.Add(g);
			return r.ToArray();
		}

	}
}
