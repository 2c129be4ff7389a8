// Helpers for the scene builders: objects, prefab templates, UI roots, labels and buttons as NGUI lays them out.
using UnityEngine;

namespace GameHost
{
	public static class Kit
	{
		public const int UiLayer = 8;

		public static GameObject Obj(string name, GameObject parent = null, string tag = null, int layer = -1)
		{
			GameObject go = new GameObject(name);
			if (parent != null) { go.transform.parent = parent.transform; go.layer = parent.layer; }
			if (tag != null) go.tag = tag;
			if (layer >= 0) go.layer = layer;
			return go;
		}

		// A prefab template: not in the running scene until instantiated.
		public static GameObject Prefab(string name, string tag = null)
		{
			GameObject go = PlayerLoop.Prefab(name);
			if (tag != null) go.tag = tag;
			return go;
		}

		// "UI Root" with its camera (UICamera) and a panel; returns the panel, which buttons and labels go under.
		public static GameObject UiRoot(string panelName = "Panel")
		{
			GameObject root = Obj("UI Root (2D)", null, null, UiLayer);
			root.transform.localScale = new Vector3(2f / 720f, 2f / 720f, 2f / 720f);
			GameObject cam = Obj("Camera", root);
			Camera c = cam.AddComponent<Camera>();
			c.orthographic = true; c.orthographicSize = 1f; c.nearClipPlane = -10f; c.farClipPlane = 10f; c.cullingMask = 1 << UiLayer;
			cam.AddComponent<UICamera>();
			GameObject panel = Obj(panelName, cam);
			panel.AddComponent<UIPanel>();
			return panel;
		}

		public static UILabel Label(GameObject parent, string name, string text)
		{
			GameObject go = Obj(name, parent);
			go.transform.localScale = new Vector3(22f, 22f, 1f);
			UILabel l = go.AddComponent<UILabel>();
			l.text = text;
			return l;
		}

		public static UISprite Sprite(GameObject parent, string name, string spriteName)
		{
			GameObject go = Obj(name, parent);
			UISprite s = go.AddComponent<UISprite>();
			s.spriteName = spriteName;
			return s;
		}

		// An NGUI button: a box collider, a "Background" sprite and a "Label" child.
		public static GameObject Button(GameObject parent, string name, string text, Vector3 localPosition)
		{
			GameObject go = Obj(name, parent);
			go.transform.localPosition = localPosition;
			Sprite(go, "Background", "button").transform.localScale = new Vector3(200f, 40f, 1f);
			Label(go, "Label", text);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(200f, 40f, 0f);
			box.isTrigger = true;
			return go;
		}
	}
}
