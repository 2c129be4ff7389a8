// Stand-in for Unity's physics (see README): raycasts against sphere, box and mesh colliders,
// rigidbody motion, overlap tests and the collision/trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		internal Collider m_collider;
		internal Vector2 m_uv;
		public Collider collider { get { return m_collider; } }
		public Transform transform { get { return m_collider == null ? null : m_collider.transform; } }
		public Rigidbody rigidbody { get { return m_collider == null ? null : m_collider.attachedRigidbody; } }
		public Vector2 textureCoord { get { return m_uv; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
		internal Bounds bounds
		{
			get
			{
				Vector3 min = Vector3.zero, max = Vector3.zero; bool first = true;
				foreach (Vector3 p in WorldPoints()) { min = first ? p : Vector3.Min(min, p); max = first ? p : Vector3.Max(max, p); first = false; }
				Bounds b; b.center = (min + max) * 0.5f; b.extents = (max - min) * 0.5f; return b;
			}
		}
		internal bool Takes { get { return enabled && !m_destroyed && gameObject.IsLive && gameObject.activeInHierarchy; } }
		internal virtual bool RaycastWorld(Ray ray, float max, out RaycastHit hit) { hit = new RaycastHit(); return false; }
		// The point of this collider's surface (or inside) nearest to p.
		internal virtual Vector3 ClosestPoint(Vector3 p) { return transform.position; }
		internal virtual IEnumerable<Vector3> WorldPoints() { yield return transform.position; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }
		internal override bool RaycastWorld(Ray ray, float max, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 c = WorldCenter, oc = ray.origin - c;
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
			if (q <= 0f) return false;
			float disc = b * b - q;
			if (disc < 0f) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f || t > max) return false;
			hit.distance = t; hit.point = ray.GetPoint(t); hit.normal = (hit.point - c).normalized; hit.m_collider = this;
			return true;
		}
		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c = WorldCenter, d = p - c;
			float r = WorldRadius;
			return d.magnitude <= r ? p : c + d.normalized * r;
		}
		internal override IEnumerable<Vector3> WorldPoints()
		{
			Vector3 c = WorldCenter; float r = WorldRadius;
			yield return c - Vector3.one * r; yield return c + Vector3.one * r;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool RaycastWorld(Ray ray, float max, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Matrix4x4 w2l = transform.worldToLocalMatrix;
			Vector3 o = w2l.MultiplyPoint3x4(ray.origin), d = w2l.MultiplyVector(ray.direction);
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Math.Min(tmax, t2);
			}
			if (tmin > tmax || tmin < 0f || tmin > max) return false;
			Vector3 n = Vector3.zero; n[axis] = d[axis] > 0 ? -1f : 1f;
			hit.distance = tmin; hit.point = ray.GetPoint(tmin); hit.normal = transform.TransformDirection(n); hit.m_collider = this;
			return true;
		}
		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p), lo = center - size * 0.5f, hi = center + size * 0.5f;
			return transform.TransformPoint(new Vector3(Mathf.Clamp(l.x, lo.x, hi.x), Mathf.Clamp(l.y, lo.y, hi.y), Mathf.Clamp(l.z, lo.z, hi.z)));
		}
		internal override IEnumerable<Vector3> WorldPoints()
		{
			for (int i = 0; i < 8; i++)
				yield return transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override bool RaycastWorld(Ray ray, float max, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (sharedMesh == null) return false;
			Vector3[] v = World();
			int[] tri = sharedMesh.triangles;
			bool found = false;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
				Vector3 n = Vector3.Cross(e1, e2);
				if (Vector3.Dot(n, ray.direction) >= 0f) continue; // back face
				Vector3 p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1e-12f) continue;
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				if (u < 0f || u > 1f) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(ray.direction, q) / det;
				if (w < 0f || u + w > 1f) continue;
				float t = Vector3.Dot(e2, q) / det;
				if (t < 0f || t > max || (found && t >= hit.distance)) continue;
				found = true;
				hit.distance = t; hit.point = ray.GetPoint(t); hit.normal = n.normalized; hit.m_collider = this;
				Vector2[] uv = sharedMesh.uv;
				if (uv != null && uv.Length == v.Length)
					hit.m_uv = uv[tri[i]] * (1f - u - w) + uv[tri[i + 1]] * u + uv[tri[i + 2]] * w;
			}
			return found;
		}
		Vector3[] World()
		{
			Vector3[] v = sharedMesh.vertices;
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3[] r = new Vector3[v.Length];
			for (int i = 0; i < v.Length; i++) r[i] = m.MultiplyPoint3x4(v[i]);
			return r;
		}
		internal override Vector3 ClosestPoint(Vector3 p)
		{
			if (sharedMesh == null) return transform.position;
			Vector3[] v = World();
			int[] tri = sharedMesh.triangles;
			Vector3 best = transform.position; float bd = float.PositiveInfinity;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 c = ClosestOnTriangle(p, v[tri[i]], v[tri[i + 1]], v[tri[i + 2]]);
				float d = (c - p).sqrMagnitude;
				if (d < bd) { bd = d; best = c; }
			}
			return best;
		}
		internal override IEnumerable<Vector3> WorldPoints() { return sharedMesh == null ? base.WorldPoints() : World(); }

		static Vector3 ClosestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 ab = b - a, ac = c - a, ap = p - a;
			float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
			if (d1 <= 0f && d2 <= 0f) return a;
			Vector3 bp = p - b; float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
			if (d3 >= 0f && d4 <= d3) return b;
			float vc = d1 * d4 - d3 * d2;
			if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
			Vector3 cp = p - c; float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
			if (d6 >= 0f && d5 <= d6) return c;
			float vb = d5 * d2 - d1 * d6;
			if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
			float va = d3 * d6 - d5 * d4;
			if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
			float den = 1f / (va + vb + vc);
			return a + ab * (vb * den) + ac * (vc * den);
		}
	}

	/// <summary>
	/// Bodies only move by their velocity in Physics.Step, with no gravity, drag or collision
	/// response, whereas a Unity Rigidbody falls under gravity by default and is pushed apart from
	/// colliders it hits.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic, detectCollisions = true;

		// Every collider that this body's colliders touch when moved along direction up to distance.
		public RaycastHit[] SweepTestAll(Vector3 direction, float distance = float.PositiveInfinity)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Collider[] mine = GetComponentsInChildren<Collider>();
			direction = direction.normalized;
			// Unlike Unity's exact sweep, this one tests the body at offsets that grow by a fixed
			// step, half a sphere collider's world radius or else 0.1. So a reported distance is a
			// multiple of that step, and an infinite distance searches only 1000 units.
			float step = 0.1f;
			foreach (Collider c in mine)
			{
				SphereCollider s = c as SphereCollider;
				if (s != null) step = Math.Max(s.WorldRadius * 0.5f, 1e-3f);
			}
			float reach = float.IsInfinity(distance) ? 1000f : distance;
			foreach (Collider other in Physics.AllColliders())
			{
				if (Array.IndexOf(mine, other) >= 0) continue;
				foreach (Collider c in mine)
				{
					if (!c.Takes) continue;
					for (float d = 0f; ; d = Math.Min(d + step, reach))
					{
						Vector3 point;
						if (Physics.Overlap(c, other, direction * d, out point))
						{
							RaycastHit h = new RaycastHit { m_collider = other, point = point, distance = d, normal = -direction };
							hits.Add(h);
							goto next;
						}
						if (d >= reach) break;
					}
				}
			next:;
			}
			return hits.ToArray();
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;

		internal static List<Collider> AllColliders()
		{
			List<Collider> r = new List<Collider>();
			foreach (GameObject g in GameObject.Live())
				if (g.activeInHierarchy) foreach (Component c in g.m_components) if (c is Collider && ((Collider)c).enabled) r.Add((Collider)c);
			return r;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit h; return Raycast(ray, out h, distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] all = RaycastAll(ray, distance, layerMask);
			hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(new Ray(origin, direction), distance, layerMask);
		}
		// Sorted nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in AllColliders())
			{
				if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
				RaycastHit h;
				if (c.RaycastWorld(ray, distance, out h)) hits.Add(h);
			}
			// Unity's RaycastAll returns hits in no guaranteed order, so this sorting belongs to
			// the stub alone.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// Whether a (moved by offset) touches b; point is where.
		internal static bool Overlap(Collider a, Collider b, Vector3 offset, out Vector3 point)
		{
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null)
			{
				Vector3 c = sa.WorldCenter + offset;
				point = b.ClosestPoint(c);
				return (point - c).magnitude <= sa.WorldRadius;
			}
			if (sb != null)
			{
				Vector3 c = sb.WorldCenter - offset;
				point = a.ClosestPoint(c);
				bool hit = (point - c).magnitude <= sb.WorldRadius;
				point += offset;
				return hit;
			}
			// Two colliders that are not spheres are compared by their world-axis-aligned bounds,
			// so rotated boxes and meshes touch wherever those bounds overlap, unlike Unity, which
			// tests the real shapes. The point returned is just the midpoint of the two centers.
			Bounds ba = a.bounds, bb = b.bounds;
			point = (ba.center + offset + bb.center) * 0.5f;
			Vector3 d = bb.center - ba.center - offset, e = ba.extents + bb.extents;
			return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
		}

		static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Step(float dt)
		{
			foreach (GameObject g in GameObject.Live())
			{
				if (!g.activeInHierarchy) continue;
				Rigidbody rb = g.GetComponent<Rigidbody>();
				if (rb == null || rb.isKinematic) continue;
				if (rb.velocity != Vector3.zero) g.transform.position += rb.velocity * dt;
			}

			List<Collider> all = AllColliders();
			Rigidbody[] bodies = all.ConvertAll(c => c.attachedRigidbody).ToArray();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> order = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (ReferenceEquals(ra, null) && ReferenceEquals(rb, null) || ReferenceEquals(ra, rb)) continue;
					if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					Vector3 p;
					if (!Overlap(a, b, Vector3.zero, out p)) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair); order.Add(pair);
				}
			foreach (KeyValuePair<Collider, Collider> pair in order)
				Notify(pair.Key, pair.Value, s_touching.Contains(pair) ? "Stay" : "Enter");
			foreach (KeyValuePair<Collider, Collider> pair in s_touching)
				if (!now.Contains(pair) && pair.Key && pair.Value) Notify(pair.Key, pair.Value, "Exit");
			s_touching = now;
		}

		static void Notify(Collider a, Collider b, string phase)
		{
			if (a.isTrigger || b.isTrigger)
			{
				PlayerLoop.Send(a.gameObject, "OnTrigger" + phase, b);
				PlayerLoop.Send(b.gameObject, "OnTrigger" + phase, a);
				return;
			}
			PlayerLoop.Send(a.gameObject, "OnCollision" + phase, MakeCollision(a, b));
			PlayerLoop.Send(b.gameObject, "OnCollision" + phase, MakeCollision(b, a));
		}

		static Collision MakeCollision(Collider self, Collider other)
		{
			Vector3 p;
			Overlap(self, other, Vector3.zero, out p);
			// The contact normal points from the contact point toward self's transform position,
			// not along the surface normal that Unity reports for a contact.
			Vector3 n = (self.transform.position - p).normalized;
			return new Collision
			{
				collider = other,
				contacts = new[] { new ContactPoint { point = p, normal = n } }
			};
		}
	}
}
