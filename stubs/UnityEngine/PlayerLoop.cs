// Stand-in for Unity's player loop (see README): what the engine does between frames, driven by the host.
// The host registers scene builders, loads the first scene and runs frames with a fixed frame time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		// Host settings.
		public static float frameTime = 1f / 60f;
		public static string dataPath = ".";
		public static string settingsFolder = ".";
		public static bool quitRequested;

		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly List<string> s_sceneOrder = new List<string>();
		static string s_pendingLevel;
		static bool s_loading;
		static float s_fixedAccumulator;

		class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();

		// Scenes: a builder creates the scene's objects; its components wake once it returns, as in a loaded scene.
		public static void RegisterScene(string name, Action build)
		{
			if (!s_scenes.ContainsKey(name)) s_sceneOrder.Add(name);
			s_scenes[name] = build;
		}
		public static bool HasScene(string name) { return s_scenes.ContainsKey(name); }
		internal static int SceneIndex(string name) { return s_sceneOrder.IndexOf(name); }
		internal static string SceneName(int index) { return index >= 0 && index < s_sceneOrder.Count ? s_sceneOrder[index] : null; }

		internal static void RequestLevel(string name)
		{
			if (!s_scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			s_pendingLevel = name;
		}

		// A prefab template: kept out of the running scene (no callbacks, not found by Find*).
		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name);
			g.m_prefab = true;
			return g;
		}

		public static void LoadLevelNow(string name)
		{
			s_pendingLevel = null;
			foreach (GameObject g in GameObject.Live())
				if (g.transform.m_parent == null && !g.m_keepOnLoad && !g.m_destroyed) DestroyNow(g);
			GameObject.s_all.RemoveAll(g => !g.IsLive);
			Application.s_loadedLevelName = name;
			Application.s_loadedLevel = SceneIndex(name);
			Time.s_levelLoadTime = Time.time;
			s_loading = true;
			try { s_scenes[name](); }
			finally { s_loading = false; }
			foreach (GameObject g in GameObject.Live())
				if (g.activeInHierarchy) foreach (Component c in g.m_components.ToArray()) Wake(c);
			foreach (GameObject g in GameObject.Live())
				if (g.activeInHierarchy) Send(g, "OnLevelWasLoaded", Application.s_loadedLevel);
		}

		public static void RunFrames(int n) { for (int i = 0; i < n && !quitRequested; i++) RunFrame(); }

		public static void RunFrame()
		{
			Time.BeginFrame(frameTime);
			Input.BeginFrame();
			foreach (MonoBehaviour b in Behaviours())
				if (Running(b) && !b.m_started) { b.m_started = true; Call(b, "Start", null, false); }
			s_fixedAccumulator += frameTime;
			while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				Time.FixedStep();
				Time.s_inFixed = true;
				try
				{
					foreach (MonoBehaviour b in Behaviours()) if (Running(b) && b.m_started) Call(b, "FixedUpdate", null, false);
					Physics.Step(Time.fixedDeltaTime);
				}
				finally { Time.s_inFixed = false; }
			}
			foreach (MonoBehaviour b in Behaviours()) if (Running(b) && b.m_started) Call(b, "Update", null, false);
			RunInvokes();
			RunCoroutines();
			foreach (MonoBehaviour b in Behaviours()) if (Running(b) && b.m_started) Call(b, "LateUpdate", null, false);
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			for (int i = 0; i < s_destroy.Count; i++)
			{
				KeyValuePair<Object, float> d = s_destroy[i];
				if (d.Value > Time.time + 1e-6f) continue;
				s_destroy.RemoveAt(i--);
				if (d.Key) DestroyNow(d.Key);
			}
			if (s_pendingLevel != null) LoadLevelNow(s_pendingLevel);
		}

		// Application end: OnApplicationQuit to every script, then everything is destroyed.
		public static void Shutdown()
		{
			foreach (MonoBehaviour b in Behaviours()) if (b.gameObject.activeInHierarchy) Call(b, "OnApplicationQuit", null, false);
			foreach (GameObject g in GameObject.Live()) if (g.transform.m_parent == null && !g.m_destroyed) DestroyNow(g);
			PlayerPrefs.Save();
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> r = new List<MonoBehaviour>();
			foreach (GameObject g in GameObject.s_all)
				if (g.IsLive) foreach (Component c in g.m_components) if (c is MonoBehaviour) r.Add((MonoBehaviour)c);
			return r;
		}

		static bool Running(MonoBehaviour b)
		{
			return !b.m_destroyed && b.m_onEnabled && b.m_gameObject.IsLive && b.m_gameObject.activeInHierarchy;
		}

		// Lifecycle.
		internal static void Added(Component c)
		{
			if (!s_loading && c.m_gameObject.IsLive && c.m_gameObject.activeInHierarchy) Wake(c);
		}

		internal static void AwakeTree(GameObject root)
		{
			if (s_loading || !root.IsLive || !root.activeInHierarchy) return;
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
				foreach (Component c in t.gameObject.m_components.ToArray()) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.m_destroyed || !c.m_gameObject.activeInHierarchy) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
			{
				if (!c.m_awoken) { c.m_awoken = true; c.EngineAwake(); }
				return;
			}
			if (!b.m_awoken) { b.m_awoken = true; Call(b, "Awake", null, false); }
			if (b.m_enabled && !b.m_onEnabled && !b.m_destroyed && b.m_gameObject.activeInHierarchy)
			{
				b.m_onEnabled = true;
				Call(b, "OnEnable", null, false);
			}
		}

		internal static List<MonoBehaviour> RunningBehaviours(GameObject g)
		{
			List<MonoBehaviour> r = new List<MonoBehaviour>();
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>(true)) if (b.m_onEnabled) r.Add(b);
			return r;
		}

		internal static void ActivationChanged(GameObject g, List<MonoBehaviour> before)
		{
			foreach (MonoBehaviour b in before)
				if (!(b.m_gameObject.IsLive && b.m_gameObject.activeInHierarchy))
				{
					b.m_onEnabled = false;
					s_coroutines.RemoveAll(c => c.m_owner == b);
					Call(b, "OnDisable", null, false);
				}
			if (!s_loading && g.IsLive && g.activeInHierarchy) AwakeTree(g);
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (!b.m_awoken || !b.m_gameObject.IsLive || !b.m_gameObject.activeInHierarchy) return;
			if (b.m_enabled && !b.m_onEnabled) { b.m_onEnabled = true; Call(b, "OnEnable", null, false); }
			else if (!b.m_enabled && b.m_onEnabled) { b.m_onEnabled = false; Call(b, "OnDisable", null, false); }
		}

		// Destruction.
		internal static void ScheduleDestroy(Object o, float time) { s_destroy.Add(new KeyValuePair<Object, float>(o, time)); }

		internal static void DestroyNow(Object o)
		{
			if (o.m_destroyed) return;
			// A Transform passed here falls through every branch and is left as it is, while Unity
			// refuses to destroy a Transform and logs an error.
			GameObject g = o as GameObject;
			if (g != null)
			{
				Component[] comps = g.GetComponentsInChildren<Component>(true);
				foreach (Component c in comps) EndBehaviour(c);
				foreach (Component c in comps) { c.m_destroyed = true; c.m_gameObject.m_destroyed = true; }
				if (g.transform.m_parent != null) g.transform.m_parent.m_children.Remove(g.transform);
				GameObject.s_all.RemoveAll(x => x.m_destroyed);
			}
			else if (o is Component && !(o is Transform))
			{
				Component c = (Component)o;
				EndBehaviour(c);
				c.m_destroyed = true;
				c.m_gameObject.m_components.Remove(c);
			}
			else if (!(o is Component)) o.m_destroyed = true;
		}

		static void EndBehaviour(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.m_destroyed) return;
			if (b.m_onEnabled) { b.m_onEnabled = false; Call(b, "OnDisable", null, false); }
			if (b.m_awoken) Call(b, "OnDestroy", null, false);
			s_coroutines.RemoveAll(x => x.m_owner == b);
			s_invokes.RemoveAll(x => x.target == b);
		}

		// Messages, by reflection (private methods too).
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition && (m == null || mi.GetParameters().Length < m.GetParameters().Length)) m = mi;
			s_methods[key] = m;
			return m;
		}

		internal static bool Call(MonoBehaviour target, string name, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object a = hasArg ? arg : null;
				if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
				else if (a != null && !pt.IsInstanceOfType(a))
				{
					try { a = Convert.ChangeType(a, pt); }
					catch { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": wrong argument type"); return true; }
				}
				args = new object[] { a };
			}
			try
			{
				object r = m.Invoke(target, args);
				if (r is IEnumerator) StartCoroutine(target, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static bool Send(GameObject g, string name, object value)
		{
			if (g.m_destroyed || !g.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in g.m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed) any |= Call((MonoBehaviour)c, name, value, value != null);
			return any;
		}

		// Invoke.
		internal static void AddInvoke(MonoBehaviour b, string method, float delay, float repeat)
		{
			s_invokes.Add(new Invocation { target = b, method = method, time = Time.time + delay, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour b, string method) { s_invokes.RemoveAll(i => i.target == b && (method == null || i.method == method)); }

		static void RunInvokes()
		{
			foreach (Invocation i in s_invokes.ToArray())
			{
				if (i.time > Time.time + 1e-6f || !s_invokes.Contains(i)) continue;
				if (!i.target) { s_invokes.Remove(i); continue; }
				if (i.repeat > 0f) i.time += i.repeat; else s_invokes.Remove(i);
				if (i.target.m_gameObject.activeInHierarchy) Call(i.target, i.method, null, false);
			}
		}

		// Coroutines.
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!b.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = b };
			c.m_stack.Push(routine);
			s_coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			while (c.m_stack.Count > 0)
			{
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); moved = false; c.m_stack.Clear(); break; }
				if (!moved) { c.m_stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator) { c.m_stack.Push((IEnumerator)cur); continue; }
				c.m_wait = cur;
				c.m_frame = Time.frameCount;
				if (cur is WaitForSeconds) c.m_until = Time.time + ((WaitForSeconds)cur).m_Seconds;
				return;
			}
			c.m_done = true;
			s_coroutines.Remove(c);
		}

		static bool Ready(Coroutine c)
		{
			object w = c.m_wait;
			if (w is WaitForSeconds) return Time.time >= c.m_until - 1e-6f;
			if (w is Coroutine) return ((Coroutine)w).m_done;
			if (w is WWW && Time.frameCount > c.m_frame) ((WWW)w).Wait();
			// A yielded WaitForSeconds or Coroutine is handled above; any other value, null
			// included, resumes in the next frame's coroutine pass after Update. That matches
			// Unity for null, but Unity resumes WaitForEndOfFrame at the end of the same frame and
			// WaitForFixedUpdate after the physics step.
			return Time.frameCount > c.m_frame;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done || !s_coroutines.Contains(c)) continue;
				if (!c.m_owner || !c.m_owner.m_gameObject.activeInHierarchy) { c.m_done = true; s_coroutines.Remove(c); continue; }
				if (Ready(c)) Step(c);
			}
		}
	}
}
