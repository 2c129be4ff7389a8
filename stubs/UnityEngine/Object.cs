// Stand-in for Unity's Object and Component (see README): identity, destroyed-equals-null, Instantiate as a deep clone, Destroy at frame end.
#pragma warning disable SYSLIB0050 // reads [Serializable] and [NonSerialized], as Unity's serializer does
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		internal int m_instanceId = ++s_nextId;
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public int GetInstanceID() { return m_instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && m_destroyed); }
		public override int GetHashCode() { return m_instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) PlayerLoop.ScheduleDestroy(obj, Time.time + t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject go in GameObject.Live())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}

		// A copy of an asset (material, mesh, texture) with its own identity.
		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.m_instanceId = ++s_nextId;
			return o;
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public bool CompareTag(string t) { return m_gameObject.CompareTag(t); }

		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Collider collider { get { return m_gameObject.collider; } }
		public Rigidbody rigidbody { get { return m_gameObject.rigidbody; } }
		public AudioSource audio { get { return m_gameObject.audio; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public Light light { get { return m_gameObject.light; } }
		public ParticleSystem particleSystem { get { return m_gameObject.particleSystem; } }
		public ParticleEmitter particleEmitter { get { return m_gameObject.particleEmitter; } }

		public Component GetComponent(Type t) { return m_gameObject.GetComponent(t); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component[] GetComponents(Type t) { return m_gameObject.GetComponents(t); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type t) { return m_gameObject.GetComponentInChildren(t); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessage(method, value, options); }
		public void SendMessage(string method, SendMessageOptions options) { m_gameObject.SendMessage(method, null, options); }
		public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessageUpwards(method, value, options); }
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.BroadcastMessage(method, value, options); }
		public void BroadcastMessage(string method, SendMessageOptions options) { m_gameObject.BroadcastMessage(method, null, options); }

		// Called once the component is part of a live, active object (engine components hook in here).
		internal virtual void EngineAwake() { }
	}

	// Instantiate: clones a template's object tree and the serialized fields of its components,
	// remapping references into the tree to the clones.
	static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> comps = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(srcGo, null, map, comps);
			root.name = srcGo.name + "(Clone)";
			Transform t = root.transform;
			if (pos.HasValue) { t.m_localPosition = pos.Value; t.m_localRotation = rot.Value; }
			else { t.m_localPosition = srcGo.transform.position; t.m_localRotation = srcGo.transform.rotation; }
			foreach (KeyValuePair<Component, Component> p in comps) CopyFields(p.Key, p.Value, map);
			PlayerLoop.AwakeTree(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> comps)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag; dst.layer = src.layer; dst.m_activeSelf = src.m_activeSelf;
			map[src] = dst; map[src.transform] = dst.transform;
			Transform dt = dst.transform, st = src.transform;
			dt.m_localPosition = st.m_localPosition; dt.m_localRotation = st.m_localRotation; dt.m_localScale = st.m_localScale;
			if (parent != null) { dt.m_parent = parent; parent.m_children.Add(dt); }
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = dst; dst.m_components.Add(n);
				map[c] = n; comps.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in st.m_children.ToArray()) CloneTree(child.gameObject, dt, map, comps);
			return dst;
		}

		static readonly Assembly s_engine = typeof(Object).Assembly;

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == s_engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && !IsSerialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, engine));
				}
			}
			if (dst is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
		}

		// Unity serializes public fields and [SerializeField] ones, of serializable types; others keep their initial values.
		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			// Nested collections such as List<List<int>> or arrays of lists pass here through the
			// recursion, while Unity's serializer does not serialize nested collections.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == s_engine && t.IsValueType) return true;
			return !t.IsAbstract && !t.IsGenericType && !t.IsInterface && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, bool engine)
		{
			// A null field stays null in the clone here; Unity's serializer keeps no null for
			// custom serializable classes, so there the clone gets a new instance.
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.IsArray)
			{
				Array a = (Array)v, r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, engine), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, r = (IList)Activator.CreateInstance(t);
				foreach (object e in l) r.Add(CopyValue(e, map, engine));
				return r;
			}
			// The copy is made from the value's runtime type, so a subclass instance stays a
			// subclass here; Unity serializes custom classes by the field's declared type and
			// loses the subclass fields.
			if (!engine && !t.IsValueType && (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != s_engine)
			{
				object r = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				// There is no depth limit here, so serializable objects whose fields refer back
				// around in a cycle recurse until the stack overflows; Unity's serializer stops at
				// a fixed depth and warns.
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsSerialized(f)) f.SetValue(r, CopyValue(f.GetValue(v), map, false));
				return r;
			}
			return v;
		}
	}
}
