// Stand-in for Unity's Input, Screen, Cursor and Resolution (see README): they hold what the host feeds in.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_pendingDown = new HashSet<KeyCode>(), s_pendingUp = new HashSet<KeyCode>();
		static Vector3 s_mouse, s_lastMouse, s_mouseDelta;
		static float s_pendingScroll, s_scroll;

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		/// <summary>
		/// Values here jump straight to -1, 0 or 1 with no sensitivity or gravity smoothing, and an
		/// unknown axis name gives 0 where Unity throws an ArgumentException.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Mouse ScrollWheel": return s_scroll;
				case "Mouse X": return s_mouseDelta.x * 0.1f;
				case "Mouse Y": return s_mouseDelta.y * 0.1f;
				case "Horizontal": return Pair(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return Pair(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
				default: return 0f;
			}
		}
		static float Pair(KeyCode p1, KeyCode p2, KeyCode n1, KeyCode n2)
		{
			return (GetKey(p1) || GetKey(p2) ? 1f : 0f) - (GetKey(n1) || GetKey(n2) ? 1f : 0f);
		}

		// Host side: changes take effect at the start of the next frame.
		public static void HostPress(KeyCode key) { s_pendingDown.Add(key); }
		public static void HostRelease(KeyCode key) { s_pendingUp.Add(key); }
		public static void HostMouse(float x, float y) { s_mouse = new Vector3(x, y, 0f); }
		public static void HostScroll(float delta) { s_pendingScroll += delta; }

		internal static void BeginFrame()
		{
			s_down.Clear(); s_up.Clear();
			foreach (KeyCode k in s_pendingDown) if (s_held.Add(k)) s_down.Add(k);
			foreach (KeyCode k in s_pendingUp) if (s_held.Remove(k)) s_up.Add(k);
			s_pendingDown.Clear(); s_pendingUp.Clear();
			s_scroll = s_pendingScroll; s_pendingScroll = 0f;
			s_mouseDelta = s_mouse - s_lastMouse; s_lastMouse = s_mouse;
		}
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static int s_width = 1280, s_height = 720;
		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static bool fullScreen { get; set; }
		public static Resolution[] resolutions
		{
			// A fixed list at 60 Hz here, not the display's own modes as in Unity.
			get
			{
				int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
				Resolution[] r = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < r.Length; i++) r[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1], refreshRate = 60 };
				return r;
			}
		}
		public static void SetResolution(int width, int height, bool full) { s_width = width; s_height = height; fullScreen = full; }
	}

	public enum CursorMode { Auto = 0, ForceSoftware = 1 }

	public static class Cursor
	{
		/// <summary>
		/// Only prints the texture name here; the cursor itself does not change.
		/// </summary>
		public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) { System.Console.WriteLine("SetCursor: " + (tex != null ? tex.name : "default")); }
	}
}
