// Stand-in for the Unity engine: colliders as world boxes, rigidbodies (no simulation), triggers and ray/sphere casts.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// This struct holds only distance and collider, while Unity's hit also gives the point, the
	/// normal and more.
	/// </summary>
	public struct RaycastHit
	{
		public float distance;
		public Collider collider;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Bounds Local => new Bounds(Vector3.zero, Vector3.one);

		// The collider's world axis-aligned box.
		public Bounds bounds => WorldBox.Of(transform, Local.center, Local.size);

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var r = t.GetComponent<Rigidbody>();
					if (r != null)
						return r;
				}
				return null;
			}
		}

		internal bool Live => this && enabled && gameObject.active;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds Local => new Bounds(center, size);
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Nothing in this file moves a body, whereas Unity simulates a non-kinematic one and pulls
		/// it down when useGravity is on.
		/// </summary>
		public bool isKinematic, useGravity = true, detectCollisions = true;
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly bool[] ignored = new bool[32 * 32];

		// The layer collision matrix (project settings): ignored pairs get no trigger messages.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) => ignored[layer1 * 32 + layer2] = ignored[layer2 * 32 + layer1] = ignore;

		static List<Collider> Live()
		{
			var r = new List<Collider>();
			foreach (var go in Engine.Objects)
				if (go.active)
					foreach (var c in go.GetComponents<Collider>())
						if (c.enabled)
							r.Add(c);
			return r;
		}

		// Each frame: trigger enter/stay/exit between overlapping boxes where one side is a trigger and one has a Rigidbody.
		internal static void TriggerPass()
		{
			var cols = Live();
			var boxes = cols.ConvertAll(c => c.bounds);
			var bodies = cols.ConvertAll(c => c.attachedRigidbody);
			var now = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject || ra == null && rb == null || ra == rb || ignored[a.gameObject.layer * 32 + b.gameObject.layer])
						continue;
					if (ra != null && !ra.detectCollisions || rb != null && !rb.detectCollisions)
						continue;
					if (boxes[i].Intersects(boxes[j]))
						now.Add(touching.Contains((b, a)) ? (b, a) : (a, b));
				}
			var prev = touching;
			touching = new HashSet<(Collider, Collider)>(now);
			foreach (var p in now)
				Send(prev.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", p.Item1, p.Item2);
			foreach (var p in prev)
				if (!touching.Contains(p))
					Send("OnTriggerExit", p.Item1, p.Item2);
		}

		static void Send(string message, Collider a, Collider b)
		{
			SendTo(message, a, b);
			SendTo(message, b, a);
		}

		static void SendTo(string message, Collider c, Collider other)
		{
			if (!c.Live || !other.Live)
				return;
			c.gameObject.SendMessageInternal(message, other);
			Rigidbody r = c.attachedRigidbody;
			if (r != null && r.gameObject != c.gameObject)
				r.gameObject.SendMessageInternal(message, other);
		}

		// Entry distance of a ray into a box; false when it misses or starts inside.
		static bool Enter(Bounds b, Vector3 o, Vector3 d, out float t)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 lo = b.min, hi = b.max;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2)
					(t1, t2) = (t2, t1);
				if (t1 > tmin)
					tmin = t1;
				tmax = Mathf.Min(tmax, t2);
			}
			t = tmin;
			return tmin <= tmax && tmin >= 0;
		}

		static bool Castable(Collider c, int layerMask)
		{
			Rigidbody r = c.attachedRigidbody;
			return (layerMask & (1 << c.gameObject.layer)) != 0 && (r == null || r.detectCollisions);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			// The ray is tested against the collider's world axis-aligned box, so a rotated
			// BoxCollider is hit over a larger region than in Unity, which tests the turned box
			// itself.
			foreach (var c in Live())
				if (Castable(c, layerMask) && Enter(c.bounds, origin, d, out float t) && t <= distance)
					hits.Add(new RaycastHit { distance = t, collider = c });
			// Hits come back sorted nearest first, whereas Unity's RaycastAll returns them in no
			// set order.
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = RaycastAll(origin, direction, distance, layerMask);
			hit = hits.Length > 0 ? hits[0] : default;
			return hits.Length > 0;
		}

		static float Gap(Bounds b, Vector3 p) => (p - Vector3.Max(b.min, Vector3.Min(b.max, p))).magnitude;

		// A sphere swept along the ray: every collider whose box comes within radius of the segment.
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			// An infinite distance is cut to 1e5 so the searches below work on a finite segment;
			// Unity has no such cap.
			float len = Mathf.Min(distance, 1e5f);
			foreach (var c in Live())
			{
				if (!Castable(c, layerMask))
					continue;
				Bounds b = c.bounds;
				float lo = 0, hi = len;
				for (int i = 0; i < 60; i++)
				{
					float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
					if (Gap(b, origin + d * m1) <= Gap(b, origin + d * m2))
						hi = m2;
					else
						lo = m1;
				}
				if (Gap(b, origin + d * lo) > radius)
					continue;
				float first = 0;
				if (Gap(b, origin) > radius)
				{
					float a = 0;
					first = lo;
					for (int i = 0; i < 40; i++)
					{
						float m = (a + first) / 2f;
						if (Gap(b, origin + d * m) > radius)
							a = m;
						else
							first = m;
					}
				}
				hits.Add(new RaycastHit { distance = first, collider = c });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}
	}
}
