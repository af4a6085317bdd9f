// Stand-in for UnityEngine: 2D colliders, rigidbodies, joints and Physics2D queries (shapes in world space, simple motion, triggers).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	public enum ForceMode2D { Force, Impulse }

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		// World shape: a polygon (points) or, when it is null, a circle (c, r).
		internal abstract Vector2[] Shape(out Vector2 c, out float r);
		internal Vector2 W(Vector2 local) => transform.TransformPoint(local + offset);
		public Bounds bounds { get { var g = new Geo(this); return new Bounds((g.min + g.max) / 2f, g.max - g.min); } }
		public bool OverlapPoint(Vector2 point) => Physics2D.Inside(this, point);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2[] Shape(out Vector2 c, out float r)
		{
			c = default; r = 0; var h = size / 2f;
			return new[] { W(-h), W(new Vector2(h.x, -h.y)), W(h), W(new Vector2(-h.x, h.y)) };
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2[] Shape(out Vector2 c, out float r)
		{
			var s = transform.lossyScale;
			c = W(Vector2.zero); r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			return null;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		internal override Vector2[] Shape(out Vector2 c, out float r) { c = default; r = 0; return points.Select(W).ToArray(); }
	}

	public class Rigidbody2D : Component
	{
		public RigidbodyType2D bodyType;
		public bool simulated = true;
		public float gravityScale = 1f, mass = 1f;
		public Vector2 velocity;
		[NonSerialized] internal Vector2 force;
		public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		[NonSerialized] float m_Rotation;
		// The angle as last set (not wrapped to 0..360) while the transform still shows it.
		public float rotation
		{
			get { float z = transform.eulerAngles.z; return Mathf.Abs(Mathf.Repeat(m_Rotation - z + 180f, 360f) - 180f) < 0.01f ? m_Rotation : z; }
			set { m_Rotation = value; var e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
		}
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { if (mode == ForceMode2D.Force) this.force += force; else velocity += force / mass; }

		/// <summary>
		/// Only gravity, added force and velocity move a body here: there is no drag, no angular
		/// velocity and no collision response, so solid colliders pass through each other, unlike
		/// Unity.
		/// </summary>
		internal void Step(float dt)
		{
			if (bodyType == RigidbodyType2D.Dynamic) velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
			force = Vector2.zero;
			if (bodyType != RigidbodyType2D.Static && velocity != Vector2.zero) position += velocity * dt;
		}
	}

	public abstract class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
	}

	public abstract class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor, connectedAnchor;
		public bool autoConfigureConnectedAnchor = true;
		[NonSerialized] Rigidbody2D configuredFor;
		[NonSerialized] float rest = -1f;
		// Keeps the anchor point as far from the connected body (its centre when auto-configured) as when they were joined: a link that swings but does not stretch.
		internal void Solve(float dt)
		{
			var a = attachedRigidbody;
			if (a == null || !a.simulated) return;
			Vector2 pa = transform.TransformPoint(anchor);
			if (rest < 0f || !ReferenceEquals(configuredFor, connectedBody))
			{
				configuredFor = connectedBody;
				if (autoConfigureConnectedAnchor) connectedAnchor = connectedBody != null ? Vector2.zero : pa;
				rest = -1f;
			}
			Vector2 pb = connectedBody != null ? (Vector2)connectedBody.transform.TransformPoint(connectedAnchor) : connectedAnchor;
			if (rest < 0f) rest = (pa - pb).magnitude;
			bool da = a.bodyType == RigidbodyType2D.Dynamic, db = connectedBody != null && connectedBody.simulated && connectedBody.bodyType == RigidbodyType2D.Dynamic;
			var d = pb - pa;
			if (!da && !db || d.magnitude < 1e-6f) return;
			d = d.normalized * (d.magnitude - rest);
			float wa = da ? (db ? 0.5f : 1f) : 0f;
			if (da) { a.position += d * wa; a.velocity += d * wa / dt; }
			if (db) { connectedBody.position -= d * (1f - wa); connectedBody.velocity -= d * (1f - wa) / dt; }
		}
	}

	/// <summary>
	/// Unity's HingeJoint2D has a motor, angle limits and a break force, but this one has only the
	/// anchors of its base.
	/// </summary>
	public class HingeJoint2D : AnchoredJoint2D { }

	// A collider's world shape with its box, taken once for a query or a step.
	internal sealed class Geo
	{
		public readonly Vector2[] p;
		public readonly Vector2 c, min, max;
		public readonly float r;
		public Geo(Collider2D col)
		{
			p = col.Shape(out c, out r);
			if (p == null) { min = c - new Vector2(r, r); max = c + new Vector2(r, r); return; }
			min = max = p[0];
			foreach (var v in p) { min = new Vector2(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y)); max = new Vector2(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y)); }
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public float fraction { get; internal set; }
		public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Transform transform => collider != null ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		public static bool queriesHitTriggers = true;
		internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset() { gravity = new Vector2(0f, -9.81f); queriesHitTriggers = true; touching.Clear(); }

		static bool Live(Collider2D c) => c.enabled && c.gameObject.activeInHierarchy && (c.attachedRigidbody is var rb && (rb == null || rb.simulated));
		internal static IEnumerable<Collider2D> All(int layerMask, bool triggers) =>
			Runtime.comps.OfType<Collider2D>().Where(c => !c.destroyed && Live(c) && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger));

		// Topmost first: nearest to the camera (lower z), then higher sorting order, then the later created.
		internal static IEnumerable<Collider2D> Topmost(IEnumerable<Collider2D> l)
		{
			var list = l.ToList();
			return list.Select((c, i) => (c, i)).OrderBy(p => p.c.transform.position.z)
				.ThenByDescending(p => p.c.GetComponentInChildren<Renderer>() is Renderer r ? Renderer.LayerValue(r.sortingLayerName) * 65536 + r.sortingOrder : int.MinValue)
				.ThenByDescending(p => p.i).Select(p => p.c);
		}

		internal static bool InPoly(Vector2[] p, Vector2 q)
		{
			bool inside = false;
			for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
				if ((p[i].y > q.y) != (p[j].y > q.y) && q.x < (p[j].x - p[i].x) * (q.y - p[i].y) / (p[j].y - p[i].y) + p[i].x) inside = !inside;
			return inside || EdgeDist(p, q) < 1e-5f;
		}
		static float EdgeDist(Vector2[] p, Vector2 q) { float m = float.MaxValue; for (int i = 0; i < p.Length; i++) m = Mathf.Min(m, SegDist(q, p[i], p[(i + 1) % p.Length])); return m; }
		static float SegDist(Vector2 q, Vector2 a, Vector2 b)
		{
			var ab = b - a; float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(q - a, ab) / ab.sqrMagnitude) : 0f;
			return (a + ab * t - q).magnitude;
		}
		static bool Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out float t)
		{
			var r = b - a; var s = d - c; float den = r.x * s.y - r.y * s.x; t = 0;
			if (Mathf.Abs(den) < 1e-9f) return false;
			var ac = c - a; t = (ac.x * s.y - ac.y * s.x) / den; float u = (ac.x * r.y - ac.y * r.x) / den;
			return t >= 0 && t <= 1 && u >= 0 && u <= 1;
		}
		internal static bool Inside(Collider2D col, Vector2 q)
		{
			var p = col.Shape(out var c, out var r);
			return p == null ? (q - c).sqrMagnitude <= r * r : InPoly(p, q);
		}
		internal static bool Overlaps(Geo a, Geo b)
		{
			if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y) return false;
			Vector2[] pa = a.p, pb = b.p; Vector2 ca = a.c, cb = b.c; float ra = a.r, rb = b.r;
			if (pa == null && pb == null) return (ca - cb).magnitude <= ra + rb;
			if (pa == null || pb == null)
			{
				var poly = pa ?? pb; var c = pa == null ? ca : cb; float r = pa == null ? ra : rb;
				return InPoly(poly, c) || EdgeDist(poly, c) <= r;
			}
			for (int i = 0; i < pa.Length; i++)
				for (int j = 0; j < pb.Length; j++)
					if (Cross(pa[i], pa[(i + 1) % pa.Length], pb[j], pb[(j + 1) % pb.Length], out _)) return true;
			return InPoly(pa, pb[0]) || InPoly(pb, pa[0]);
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) => OverlapPointAll(point, layerMask).FirstOrDefault();
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => Topmost(All(layerMask, queriesHitTriggers).Where(c => Inside(c, point))).ToArray();
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) => Topmost(All(layerMask, queriesHitTriggers).Where(c => Distance(c, point) <= radius)).FirstOrDefault();
		static float Distance(Collider2D col, Vector2 q)
		{
			var p = col.Shape(out var c, out var r);
			return Inside(col, q) ? 0f : p == null ? (q - c).magnitude - r : EdgeDist(p, q);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var dir = direction.normalized;
			float len = float.IsInfinity(distance) ? 1e6f : distance;
			var end = origin + dir * len;
			var hits = new List<RaycastHit2D>();
			foreach (var col in Topmost(All(layerMask, queriesHitTriggers)))
			{
				if (Inside(col, origin)) { hits.Add(new RaycastHit2D { collider = col, point = origin, normal = -dir }); continue; }
				if (dir == Vector2.zero) continue;
				var p = col.Shape(out var c, out var r);
				float best = float.MaxValue; Vector2 n = default;
				if (p == null)
				{
					var f = origin - c; float b = Vector2.Dot(f, dir), disc = b * b - (f.sqrMagnitude - r * r);
					if (disc >= 0 && -b - Mathf.Sqrt(disc) >= 0) { best = -b - Mathf.Sqrt(disc); n = (origin + dir * best - c).normalized; }
				}
				else
					for (int i = 0; i < p.Length; i++)
					{
						var a = p[i]; var e = p[(i + 1) % p.Length];
						if (Cross(origin, end, a, e, out float t) && t * len < best) { best = t * len; var s = e - a; n = new Vector2(s.y, -s.x).normalized; if (Vector2.Dot(n, dir) > 0) n = -n; }
					}
				if (best <= len) hits.Add(new RaycastHit2D { collider = col, point = origin + dir * best, normal = n, distance = best, fraction = best / len });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// One physics step: motion, joints, then trigger messages between overlapping colliders.
		internal static void Step(float dt)
		{
			foreach (var rb in Runtime.comps.OfType<Rigidbody2D>().ToArray()) if (!rb.destroyed && rb.simulated && rb.gameObject.activeInHierarchy) rb.Step(dt);
			var joints = Runtime.comps.OfType<AnchoredJoint2D>().Where(j => !j.destroyed && j.enabled && j.gameObject.activeInHierarchy).ToArray();
			for (int k = 0; k < 4; k++) foreach (var j in joints) j.Solve(dt);
			var cols = Runtime.comps.OfType<Collider2D>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy)
				.Select(c => (c, rb: c.attachedRigidbody)).Where(x => x.rb == null || x.rb.simulated).Select(x => (x.c, x.rb, g: new Geo(x.c))).ToArray();
			var now = new Dictionary<(Collider2D, Collider2D), (Rigidbody2D, Rigidbody2D)>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					var (a, ra, ga) = cols[i]; var (b, rb, gb) = cols[j];
					if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && !ReferenceEquals(ra, rb) && Overlaps(ga, gb)) now[(a, b)] = (ra, rb);
				}
			foreach (var p in touching.ToArray()) if (!now.ContainsKey(p)) Message(p, (p.Item1.attachedRigidbody, p.Item2.attachedRigidbody), "OnTriggerExit2D");
			foreach (var p in now) Message(p.Key, p.Value, touching.Contains(p.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			touching.Clear();
			touching.UnionWith(now.Keys);
		}
		static void Message((Collider2D a, Collider2D b) p, (Rigidbody2D a, Rigidbody2D b) rb, string name)
		{
			Send(p.a, rb.a, p.b, name);
			Send(p.b, rb.b, p.a, name);
		}
		// To the collider's object and to its body's object, disabled behaviours too, as the engine does.
		static void Send(Collider2D self, Rigidbody2D rb, Collider2D other, string name)
		{
			if (self.destroyed) return;
			Send(self.gameObject, other, name);
			if (rb != null && !rb.destroyed && rb.gameObject != self.gameObject) Send(rb.gameObject, other, name);
		}
		static void Send(GameObject go, Collider2D other, string name) { foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour && !c.destroyed) Runtime.Send(c, name, other, true); }
	}
}
