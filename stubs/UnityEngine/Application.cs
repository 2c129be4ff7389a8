// Stand-in for Unity's Application, Time, Debug, PlayerPrefs, QualitySettings and attributes (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		internal static string s_loadedLevelName = "";
		internal static int s_loadedLevel = -1;
		public static string dataPath { get { return PlayerLoop.dataPath; } }
		public static string loadedLevelName { get { return s_loadedLevelName; } }
		public static int loadedLevel { get { return s_loadedLevel; } }
		public static int targetFrameRate { get; set; }
		public static void LoadLevel(string name) { PlayerLoop.RequestLevel(name); }
		public static void LoadLevel(int index) { PlayerLoop.RequestLevel(PlayerLoop.SceneName(index) ?? index.ToString()); }
		/// <summary>
		/// Only writes the address to standard output, whereas Unity opens it in the default
		/// browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { PlayerLoop.quitRequested = true; }
	}


	public static class Time
	{
		internal static float s_time, s_fixedTime, s_delta, s_levelLoadTime;
		internal static int s_frameCount;
		internal static bool s_inFixed;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get { return s_inFixed ? s_fixedTime : s_time; } }
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_delta; } }
		public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }
		// Simulated, so that runs repeat.
		public static float realtimeSinceStartup { get { return s_time; } }
		public static int frameCount { get { return s_frameCount; } }

		internal static void BeginFrame(float dt)
		{
			s_frameCount++;
			s_delta = dt;
			s_time += dt;
		}
		internal static void FixedStep() { s_fixedTime += fixedDeltaTime; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// The context object is dropped; in Unity it marks, in the Editor, the object the message
		/// belongs to.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Console.WriteLine(e); }
		/// <summary>
		/// Empty: nothing is drawn, unlike Unity, which shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
	}

	// Values live in memory and, when the host has set a settings folder, in PlayerPrefs.txt there.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string FilePath { get { return PlayerLoop.settingsFolder == null ? null : Path.Combine(PlayerLoop.settingsFolder, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, object>();
				string path = FilePath;
				if (path == null || !File.Exists(path)) return s_values;
				foreach (string line in File.ReadAllLines(path))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Unescape(p[1]);
					if (p[0] == "f") s_values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
					else s_values[key] = Unescape(p[2]);
				}
				return s_values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		static T Get<T>(string key, T def) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : def; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			string path = FilePath;
			if (path == null || s_values == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in s_values)
			{
				string type = kv.Value is float ? "f" : "s";
				string val = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Escape((string)kv.Value);
				b.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(val).Append('\n');
			}
			File.WriteAllText(path, b.ToString());
		}

	}

	public static class QualitySettings
	{
		static int s_level = 3;
		/// <summary>
		/// A fixed list of six names, whereas Unity returns the levels set in the project's quality
		/// settings.
		/// </summary>
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		/// <summary>
		/// Only the clamped index is kept and applyExpensiveChanges is ignored, unlike Unity, which
		/// applies the level's settings.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}
