// The typed commands that stand in for mouse and keyboard (README.md's host table), one per line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace GameHost
{
	public class Commands
	{
		// Frames run after each command so that its effects land.
		public const int FramesPerCommand = 2;
		readonly TextWriter m_out;

		public Commands(TextWriter output) { m_out = output; }

		public void Frames(int n) { PlayerLoop.RunFrames(n); }

		// Returns false on quit.
		public bool Execute(string line)
		{
			List<string> words = Split(line);
			if (words.Count == 0 || words[0].StartsWith("#")) return true;
			string cmd = words[0];
			string Arg(int i) { return i < words.Count ? words[i] : ""; }
			string Rest(int i) { return string.Join(" ", words.GetRange(Math.Min(i, words.Count), Math.Max(0, words.Count - i))); }
			bool On(string s) { return s == "on" || s == "true" || s == "1"; }
			float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

			switch (cmd)
			{
				case "quit": return false;
				case "run": Frames(int.Parse(Arg(1), CultureInfo.InvariantCulture)); return true;
				case "screen": PrintScreen(); return true;
				// `until TEXT [N]`: runs frames until a shown label holds TEXT (at most N frames, 3000 by default).
				case "until": Until(Arg(1), words.Count > 2 ? int.Parse(Arg(2), CultureInfo.InvariantCulture) : 3000); return true;
				case "click": Ui(Arg(1), go => { UICamera.currentTouchID = -1; UICamera.selectedObject = go; go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }); break;
				// `rightclick NAME`: OnClick with NGUI's right button touch ID (-2). `doubleclick NAME`: OnDoubleClick (left).
				case "rightclick": Ui(Arg(1), go => { UICamera.currentTouchID = -2; go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); UICamera.currentTouchID = -1; }); break;
				case "doubleclick":
					while (!NextFrameHasFixedStep()) Frames(1);
					Ui(Arg(1), go => { UICamera.currentTouchID = -1; go.SendMessage("OnDoubleClick", SendMessageOptions.DontRequireReceiver); });
					break;
				// `point NAME [DX DY]`: the pointer onto the object of that name as the main camera shows it (a `*` in
				// NAME matches any text), DX DY pixels off; prints where, or that it is out of sight or behind a
				// planet (layer 9) or the sun (17).
				case "point": Point(Arg(1), words.Count > 3 ? Num(Arg(2)) : 0f, words.Count > 3 ? Num(Arg(3)) : 0f); break;
				case "hover":
					Ui(Arg(1), go => { UICamera.hoveredObject = On(Arg(2)) ? go : null; go.SendMessage("OnHover", On(Arg(2)), SendMessageOptions.DontRequireReceiver); });
					break;
				case "press":
					Ui(Arg(1), go => { UICamera.currentTouchID = -1; if (On(Arg(2))) UICamera.selectedObject = go; go.SendMessage("OnPress", On(Arg(2)), SendMessageOptions.DontRequireReceiver); });
					break;
				case "key": Key(Arg(1), k => { Input.HostPress(k); Frames(1); Input.HostRelease(k); }); break;
				case "hold": Key(Arg(1), Input.HostPress); break;
				case "release": Key(Arg(1), Input.HostRelease); break;
				case "mouse": Input.HostMouse(Num(Arg(1)), Num(Arg(2))); break;
				case "mousebutton":
					{
						KeyCode k = KeyCode.Mouse0 + int.Parse(Arg(1), CultureInfo.InvariantCulture);
						Input.HostPress(k); Frames(1); Input.HostRelease(k);
						break;
					}
				case "scroll":
					Input.HostScroll(Num(Arg(1)));
					if (UICamera.hoveredObject != null) UICamera.hoveredObject.SendMessage("OnScroll", Num(Arg(1)), SendMessageOptions.DontRequireReceiver);
					break;
				case "type": Ui(Arg(1), go => With<UIInput>(go, i => { i.text = Rest(2); i.Submit(); })); break;
				case "slide": Ui(Arg(1), go => With<UISlider>(go, s => s.sliderValue = Num(Arg(2)))); break;
				case "select": Ui(Arg(1), go => With<UIPopupList>(go, p => p.selection = Rest(2))); break;
				case "check": Ui(Arg(1), go => With<UICheckbox>(go, c => c.isChecked = On(Arg(2)))); break;
				default: m_out.WriteLine("unknown command: " + cmd); return true;
			}
			Frames(FramesPerCommand);
			return true;
		}

		// Words split at spaces; "double quotes" keep a name with spaces together.
		static List<string> Split(string line)
		{
			List<string> r = new List<string>();
			StringBuilder b = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char c in line.Trim())
			{
				if (c == '"') { quoted = !quoted; any = true; }
				else if (c == ' ' && !quoted) { if (any) r.Add(b.ToString()); b.Clear(); any = false; }
				else { b.Append(c); any = true; }
			}
			if (any) r.Add(b.ToString());
			return r;
		}

		void Key(string name, Action<KeyCode> act)
		{
			KeyCode k;
			if (Enum.TryParse(name, false, out k) && Enum.IsDefined(typeof(KeyCode), k)) act(k);
			else m_out.WriteLine("unknown key: " + name);
		}

		// The game's camera reads a double click in FixedUpdate, and the click holds until the next frame's
		// scripts clear it: whether the next frame has a fixed step (the player loop's fixed-time accumulator).
		static bool NextFrameHasFixedStep()
		{
			float acc = 0f;
			for (int i = 0; i < Time.frameCount; i++)
				for (acc += PlayerLoop.frameTime; acc >= Time.fixedDeltaTime - 1e-6f; ) acc -= Time.fixedDeltaTime;
			return acc + PlayerLoop.frameTime >= Time.fixedDeltaTime - 1e-6f;
		}

		void Point(string name, float dx, float dy)
		{
			string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(name).Replace("\\*", ".*") + "$";
			GameObject found = Active().Find(go => System.Text.RegularExpressions.Regex.IsMatch(go.name, pattern));
			Camera cam = Camera.main;
			if (found == null || cam == null) { m_out.WriteLine("no active object: " + name); return; }
			Vector3 p = cam.WorldToScreenPoint(found.transform.position);
			if (p.z <= 0f || p.x < 0f || p.y < 0f || p.x > Screen.width || p.y > Screen.height) { m_out.WriteLine("out of sight: " + found.name); return; }
			Vector3 to = found.transform.position - cam.transform.position;
			// Seen if the ray reaches the object's own collider before a planet or the sun.
			foreach (RaycastHit h in Physics.RaycastAll(new Ray(cam.transform.position, to), to.magnitude))
				if (Related(h.transform, found.transform)) break;
				else if (h.transform.gameObject.layer == 9 || h.transform.gameObject.layer == 17)
				{ m_out.WriteLine("hidden behind " + h.transform.name + ": " + found.name); return; }
			Input.HostMouse(p.x + dx, p.y + dy);
			m_out.WriteLine("pointer on " + found.name + ": " + Mathf.RoundToInt(p.x + dx) + " " + Mathf.RoundToInt(p.y + dy));
		}

		// Whether a panel above the label clips it away (a panel's clip range: centre x, y, width, height).
		static bool Clipped(UILabel label)
		{
			for (Transform t = label.transform; t != null; t = t.parent)
			{
				UIPanel panel = t.GetComponent<UIPanel>();
				if (panel == null) continue;
				Vector4 clip = panel.clipRange;
				Vector3 at = panel.transform.InverseTransformPoint(label.transform.position);
				if (clip.z > 0f && (Mathf.Abs(at.x - clip.x) > clip.z / 2f || Mathf.Abs(at.y - clip.y) > clip.w / 2f)) return true;
			}
			return false;
		}

		// Whether a is b or lies under b.
		static bool Related(Transform a, Transform b)
		{
			for (; a != null; a = a.parent) if (a == b) return true;
			return false;
		}

		void With<T>(GameObject go, Action<T> act) where T : Component
		{
			T c = go.GetComponent<T>() ?? go.GetComponentInChildren<T>();
			if (c == null) m_out.WriteLine(go.name + " has no " + typeof(T).Name);
			else act(c);
		}

		// The active object of that name; one that takes clicks first.
		void Ui(string name, Action<GameObject> act)
		{
			GameObject found = null;
			foreach (GameObject go in Active())
				if (go.name == name && (found == null || (!TakesClicks(found) && TakesClicks(go)))) found = go;
			if (found == null) m_out.WriteLine("no active object: " + name);
			else act(found);
		}

		static List<GameObject> Active()
		{
			List<GameObject> r = new List<GameObject>();
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) r.Add((GameObject)o);
			return r;
		}

		static bool TakesClicks(GameObject go)
		{
			Collider c = go.GetComponent<Collider>();
			if (c == null || !c.enabled) return false;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
				for (Type t = b.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					if (t.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null) return true;
			return false;
		}

		void Until(string text, int max)
		{
			for (int i = 0; i <= max; i++)
			{
				foreach (GameObject go in Active())
					foreach (UILabel l in go.GetComponents<UILabel>())
						if (l.enabled && l.finalAlpha > 0.001f && l.text != null && l.text.Contains(text))
						{ m_out.WriteLine("seen \"" + text + "\" after " + i + " frames"); return; }
				if (i < max) Frames(1);
			}
			m_out.WriteLine("not seen in " + max + " frames: " + text);
		}

		void PrintScreen()
		{
			m_out.WriteLine("scene: " + Application.loadedLevelName);
			List<string> clickable = new List<string>();
			foreach (GameObject go in Active())
			{
				foreach (UILabel l in go.GetComponents<UILabel>())
					if (l.enabled && l.finalAlpha > 0.001f && !string.IsNullOrEmpty(l.text) && !Clipped(l))
						m_out.WriteLine("label: " + l.text.Replace("\n", "\\n"));
				foreach (AudioSource a in go.GetComponents<AudioSource>())
				{
					AudioClip sound = a.oneShotPlaying ?? (a.isPlaying ? a.clip : null);
					if (sound != null)
						m_out.WriteLine("playing: " + sound.name + " on " + go.name + " at volume " + a.volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
				}
				if (TakesClicks(go)) clickable.Add(go.name);
			}
			m_out.WriteLine("clickable: " + string.Join(", ", clickable));
		}
	}
}
