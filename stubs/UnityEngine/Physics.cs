// Stand-in for UnityEngine.Collider, SphereCollider, BoxCollider, CapsuleCollider,
// CharacterController, Rigidbody, ConstantForce, Physics, RaycastHit, Collision and ContactPoint (Unity 4 engine):
// colliders with world shapes taken from their transform, queries against them, and a small
// fixed-step simulation (velocity and gravity, trigger and collision messages between layers that
// the project's layer collision matrix lets touch).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// A convex world shape: a "round" one is every point within r of the segment a-b (sphere,
	// capsule); a box has a centre, unit axes and half extents.
	internal struct Shape
	{
		internal bool box;
		internal Vector3 a, b;
		internal float r;
		internal Vector3 c, ax, ay, az, h;

		internal static Shape Round(Vector3 a, Vector3 b, float r) { Shape s = new Shape(); s.a = a; s.b = b; s.r = r; s.c = (a + b) * 0.5f; return s; }

		internal static Shape Box(Vector3 c, Vector3 ax, Vector3 ay, Vector3 az, Vector3 h)
		{
			Shape s = new Shape(); s.box = true; s.c = c; s.ax = ax; s.ay = ay; s.az = az; s.h = h; return s;
		}

		// Closest point of the solid to p (p itself when p is inside).
		internal Vector3 Closest(Vector3 p)
		{
			if (box)
			{
				Vector3 d = p - c;
				return c + ax * Mathf.Clamp(Vector3.Dot(d, ax), -h.x, h.x) + ay * Mathf.Clamp(Vector3.Dot(d, ay), -h.y, h.y) + az * Mathf.Clamp(Vector3.Dot(d, az), -h.z, h.z);
			}
			Vector3 q = OnSegment(a, b, p), off = p - q;
			float m = off.magnitude;
			return m <= r ? p : q + off * (r / m);
		}

		internal Bounds WorldBounds()
		{
			if (box)
			{
				Vector3 e = new Vector3(
					Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
					Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z,
					Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
				return new Bounds(c, e * 2f);
			}
			Vector3 rr = new Vector3(r, r, r);
			return Bounds.Around(new Vector3[] { a - rr, a + rr, b - rr, b + rr });
		}

		internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float l = ab.sqrMagnitude;
			return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}

		// Closest points between segments p1-q1 and p2-q2.
		static void SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r0 = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r0);
			float s, t;
			if (a < 1e-12f && e < 1e-12f) { s = 0f; t = 0f; }
			else if (a < 1e-12f) { s = 0f; t = Mathf.Clamp01(f / e); }
			else
			{
				float cc = Vector3.Dot(d1, r0);
				if (e < 1e-12f) { t = 0f; s = Mathf.Clamp01(-cc / a); }
				else
				{
					float bb = Vector3.Dot(d1, d2), den = a * e - bb * bb;
					s = den > 1e-12f ? Mathf.Clamp01((bb * f - cc * e) / den) : 0f;
					t = (bb * s + f) / e;
					if (t < 0f) { t = 0f; s = Mathf.Clamp01(-cc / a); }
					else if (t > 1f) { t = 1f; s = Mathf.Clamp01((bb - cc) / a); }
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
		}

		// Whether two shapes touch; the normal points from `o` towards this shape.
		internal bool Touches(Shape o, out Vector3 point, out Vector3 normal, out float depth)
		{
			if (box && o.box)
				return BoxBox(o, out point, out normal, out depth);
			if (box)
			{
				bool t = o.Touches(this, out point, out normal, out depth);
				normal = -normal;
				return t;
			}
			Vector3 pa, pb;
			float rb = 0f;
			if (!o.box)
			{
				SegmentSegment(a, b, o.a, o.b, out pa, out pb);
				rb = o.r;
			}
			else
			{
				// Sample the core segment for the point nearest the box.
				pa = a;
				pb = o.Closest(a);
				for (int i = 1; i <= 8; i++)
				{
					Vector3 p = a + (b - a) * (i / 8f), q = o.Closest(p);
					if ((p - q).sqrMagnitude < (pa - pb).sqrMagnitude) { pa = p; pb = q; }
				}
			}
			Vector3 d = pa - pb;
			float dist = d.magnitude;
			depth = r + rb - dist;
			normal = dist > 1e-5f ? d / dist : ((c - o.c).sqrMagnitude > 1e-10f ? (c - o.c).normalized : Vector3.up);
			point = pb + normal * rb;
			return depth >= 0f;
		}

		bool BoxBox(Shape o, out Vector3 point, out Vector3 normal, out float depth)
		{
			Vector3[] axesA = { ax, ay, az }, axesB = { o.ax, o.ay, o.az };
			List<Vector3> tests = new List<Vector3>(axesA.Concat(axesB));
			foreach (Vector3 u in axesA)
				foreach (Vector3 v in axesB)
					tests.Add(Vector3.Cross(u, v));
			Vector3 between = c - o.c;
			depth = float.MaxValue;
			normal = Vector3.up;
			foreach (Vector3 raw in tests)
			{
				if (raw.sqrMagnitude < 1e-8f) continue;
				Vector3 l = raw.normalized;
				float overlap = Extent(l) + o.Extent(l) - Math.Abs(Vector3.Dot(between, l));
				if (overlap < 0f) { point = Vector3.zero; return false; }
				if (overlap < depth) { depth = overlap; normal = Vector3.Dot(between, l) >= 0f ? l : -l; }
			}
			point = o.Closest(c);
			return true;
		}

		float Extent(Vector3 l) { return Math.Abs(Vector3.Dot(ax, l)) * h.x + Math.Abs(Vector3.Dot(ay, l)) * h.y + Math.Abs(Vector3.Dot(az, l)) * h.z; }

		// Distance along a ray (unit direction) to where it enters the shape, by stepping the
		// distance to the convex solid; a ray that starts inside does not hit, as in Unity.
		internal bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float distance)
		{
			distance = 0f;
			for (int i = 0; i < 200 && distance <= maxDistance; i++)
			{
				Vector3 p = origin + dir * distance, q = Closest(p), off = p - q;
				float d = off.magnitude;
				if (d < 1e-4f)
					return i > 0 || d > 0f;
				if (Vector3.Dot(off, dir) >= 0f)
					return false; // moving away from a convex solid: no hit ahead
				distance += d;
			}
			return false;
		}
	}

	public class Collider : Component
	{
		bool _enabled = true;
		bool _isTrigger;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger { get { return _isTrigger; } set { _isTrigger = value; } }
		public Bounds bounds { get { return WorldShape().WorldBounds(); } }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		internal virtual Shape WorldShape() { Vector3 p = transform.position; return Shape.Round(p, p, 0f); }

		// A local axis in world space (with the transform's scale, should it have one).
		internal Vector3 Axis(Vector3 local) { return transform.TransformPoint(local) - transform.TransformPoint(Vector3.zero); }

		// The Rigidbody or CharacterController that moves this collider (on its object or a parent).
		internal Component Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Component c = t.GetComponent<Rigidbody>();
					if (c != null) return c;
					c = t.GetComponent<CharacterController>();
					if (c != null) return c;
				}
				return null;
			}
		}

		// An upright capsule (along the object's Y axis) centred on the object, or on the local point
		// centre.
		internal Shape RoundShape(float radius, float height) { return RoundShape(radius, height, Vector3.zero); }

		internal Shape RoundShape(float radius, float height, Vector3 centre)
		{
			Vector3 c = transform.TransformPoint(centre), along = Axis(Vector3.up);
			float side = Math.Max(Axis(Vector3.right).magnitude, Axis(Vector3.forward).magnitude);
			float r = radius * side, half = Math.Max(height * along.magnitude * 0.5f - r, 0f);
			Vector3 u = along.normalized * half;
			return Shape.Round(c - u, c + u, r);
		}
	}

	public class SphereCollider : Collider
	{
		float _radius = 0.5f;

		public float radius { get { return _radius; } set { _radius = value; } }

		internal override Shape WorldShape()
		{
			Vector3 c = transform.position;
			float s = Math.Max(Axis(Vector3.right).magnitude, Math.Max(Axis(Vector3.up).magnitude, Axis(Vector3.forward).magnitude));
			return Shape.Round(c, c, _radius * s);
		}
	}

	// A box centred on its object and turned with it.
	public class BoxCollider : Collider
	{
		Vector3 _size = Vector3.one;

		// Stand-in-only entry (Unity's name): how play/ and tests size a box.
		public Vector3 size { get { return _size; } set { _size = value; } }

		internal override Shape WorldShape()
		{
			Vector3 x = Axis(Vector3.right), y = Axis(Vector3.up), z = Axis(Vector3.forward);
			Vector3 h = new Vector3(_size.x * x.magnitude, _size.y * y.magnitude, _size.z * z.magnitude) * 0.5f;
			return Shape.Box(transform.position, x.normalized, y.normalized, z.normalized, h);
		}
	}

	public class CapsuleCollider : Collider
	{
		float _radius = 0.5f;
		float _height = 2f;
		Vector3 _center;

		public float radius { get { return _radius; } set { _radius = value; } }
		public float height { get { return _height; } set { _height = value; } }
		// Stand-in-only entry (Unity's name): how play/ sets a capsule off its object's origin.
		public Vector3 center { get { return _center; } set { _center = value; } }

		internal override Shape WorldShape() { return RoundShape(_radius, _height, _center); }
	}

	// An upright capsule (radius 0.5, height 2) moved by Move: walls stop it and it stands on the ground.
	public class CharacterController : Collider
	{
		float _slopeLimit = 45f;
		float _stepOffset = 0.3f;
		bool grounded;
		Vector3 _velocity;
		internal float radius = 0.5f;
		internal float height = 2f;
		const float skin = 0.08f;

		public float slopeLimit { get { return _slopeLimit; } set { _slopeLimit = value; } }
		public float stepOffset { get { return _stepOffset; } set { _stepOffset = value; } }
		public bool isGrounded { get { return grounded; } }
		public Vector3 velocity { get { return _velocity; } }

		internal override Shape WorldShape() { return RoundShape(radius, height); }

		// Whether t is this controller's transform or below it (its own colliders).
		bool Within(Transform t)
		{
			for (; t != null; t = t.parent)
				if (ReferenceEquals(t, transform)) return true;
			return false;
		}

		public void Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			Shape s = WorldShape();
			Vector3 mid = (s.a + s.b) * 0.5f;
			float halfHeight = (s.b - s.a).magnitude * 0.5f + s.r;
			Func<Collider, bool> skip = c => c.isTrigger || Within(c.transform);
			RaycastHit hit;

			Vector3 flat = new Vector3(motion.x, 0f, motion.z);
			float len = flat.magnitude;
			if (len > 1e-6f)
			{
				Vector3 dir = flat / len;
				if (Physics.Cast(mid, dir, len + s.r, -1, skip, out hit))
					flat = dir * Math.Max(0f, hit.distance - s.r);
			}

			float dy = motion.y;
			grounded = false;
			Vector3 from = mid + flat;
			if (dy <= 0f)
			{
				// Looking down from its top, so one put partly into the ground comes out on it.
				float bottom = from.y - halfHeight;
				if (Physics.Cast(from + Vector3.up * halfHeight, Vector3.down, 2f * halfHeight - dy + skin, -1, skip, out hit) && bottom + dy <= hit.point.y + skin)
				{
					dy = hit.point.y - bottom;
					grounded = true;
				}
			}
			else if (Physics.Cast(from, Vector3.up, halfHeight + dy, -1, skip, out hit))
				dy = Math.Max(0f, Math.Min(dy, hit.distance - halfHeight));

			transform.position = start + flat + new Vector3(0f, dy, 0f);
			_velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
		}
	}

	public class Rigidbody : Component
	{
		Vector3 _velocity;
		Vector3 _angularVelocity;
		bool _useGravity = true;
		bool _isKinematic;
		Vector3 force;
		internal float mass = 1f;

		public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
		public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }
		public bool useGravity { get { return _useGravity; } set { _useGravity = value; } }
		public bool isKinematic { get { return _isKinematic; } set { _isKinematic = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		// A force (ForceMode.Force) applied over the next fixed step.
		public void AddForce(Vector3 f) { force += f; }

		public void Sleep()
		{
			_velocity = Vector3.zero;
			_angularVelocity = Vector3.zero;
			force = Vector3.zero;
		}

		internal void Step(float dt)
		{
			if (_isKinematic) { force = Vector3.zero; return; }
			ConstantForce push = GetComponent<ConstantForce>();
			if (push != null && push.enabled) force += push.force + transform.TransformDirection(push.relativeForce);
			_velocity += force * (dt / mass);
			force = Vector3.zero;
			if (_useGravity)
				_velocity += Physics.gravity * dt;
			transform.position += _velocity * dt;
			float w = _angularVelocity.magnitude;
			if (w > 1e-6f)
				transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, _angularVelocity) * transform.rotation;
		}
	}

	// Stand-in-only entry (Unity's ConstantForce, which prefabs hold; the game never names it): a
	// force added to its object's rigid body every fixed step, `force` in world space and
	// `relativeForce` along the body's own axes.
	public class ConstantForce : Behaviour
	{
		public Vector3 force;
		public Vector3 relativeForce;
	}

	public struct RaycastHit
	{
		Collider _collider;
		Vector3 _point;
		Vector3 _normal;
		internal float distance;

		internal RaycastHit(Collider c, Vector3 point, Vector3 normal, float distance)
		{
			_collider = c; _point = point; _normal = normal; this.distance = distance;
		}

		public Collider collider { get { return _collider; } }
		public Transform transform { get { return _collider != null ? _collider.transform : null; } }
		public Vector3 point { get { return _point; } }
		public Vector3 normal { get { return _normal; } }
	}

	public struct ContactPoint
	{
		Vector3 _point;
		Vector3 _normal;

		internal ContactPoint(Vector3 point, Vector3 normal) { _point = point; _normal = normal; }

		public Vector3 point { get { return _point; } }
		public Vector3 normal { get { return _normal; } }
	}

	// What OnCollisionEnter receives: the other object and where they touch.
	public class Collision
	{
		internal Collider collider;
		ContactPoint[] _contacts;

		internal Collision(Collider other, ContactPoint contact) { collider = other; _contacts = new ContactPoint[] { contact }; }

		public GameObject gameObject { get { return collider.gameObject; } }
		public ContactPoint[] contacts { get { return _contacts; } }
	}

	public static class Physics
	{
		internal static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Pairs of colliders currently touching (unordered).
		sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) p, (Collider, Collider) q)
			{
				return (ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)) || (ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1));
			}
			public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2); }
		}

		static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>(new PairComparer());
		static HashSet<(Collider, Collider)> solidPairs = new HashSet<(Collider, Collider)>(new PairComparer());
		// The project's layer collision matrix: pairs of layers (lower * 32 + higher) that never touch.
		static readonly HashSet<int> ignoredLayers = new HashSet<int>();

		// Stand-in-only entry (Unity's name; the game never calls it): how play/ sets the project's
		// layer collision matrix, which the project's physics settings hold.
		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignoredLayers.Add(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}

		static bool Ignored(Collider a, Collider b)
		{
			int p = a.gameObject.layer, q = b.gameObject.layer;
			return ignoredLayers.Contains(Math.Min(p, q) * 32 + Math.Max(p, q));
		}

		internal static void Reset()
		{
			ignoredLayers.Clear();
			triggerPairs.Clear();
			solidPairs.Clear();
		}

		static IEnumerable<Collider> Live(int mask)
		{
			return Engine.All<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Live(layerMask).Where(c => (c.WorldShape().Closest(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius, layerMask).Length > 0; }

		// Nearest collider along a ray; `skip` leaves some colliders out.
		internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, Func<Collider, bool> skip, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude == 0f) return false;
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in Live(layerMask))
			{
				if (skip != null && skip(c)) continue;
				Shape s = c.WorldShape();
				float d;
				if (!s.Cast(origin, dir, best, out d) || d > best) continue;
				Vector3 p = origin + dir * d, back = p - dir * 0.01f;
				Vector3 n = (back - s.Closest(back)).normalized;
				hit = new RaycastHit(c, p, n.sqrMagnitude > 0f ? n : -dir, d);
				best = d;
				found = true;
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Cast(origin, direction, distance, layerMask, null, out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit h; return Cast(origin, direction, distance, layerMask, null, out h); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Cast(ray.origin, ray.direction, distance, layerMask, null, out hitInfo); }
		public static bool Raycast(Ray ray, float distance, int layerMask) { RaycastHit h; return Cast(ray.origin, ray.direction, distance, layerMask, null, out h); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { return Cast(start, end - start, (end - start).magnitude, layerMask, null, out hitInfo); }
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { RaycastHit h; return Linecast(start, end, out h, layerMask); }

		static void Send(Collider to, string message, object arg)
		{
			GameObject own = to.gameObject;
			own.SendMessage(message, arg);
			Component body = to.Body;
			if (body != null && !ReferenceEquals(body.gameObject, own))
				body.gameObject.SendMessage(message, arg);
		}

		// One fixed step: move the rigidbodies, then report triggers entered, stayed in and left,
		// and a moving rigidbody meeting a solid collider (which stops it going further in).
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody rb in Engine.All<Rigidbody>().ToList())
				rb.Step(dt);

			List<Collider> all = Live(-1).ToList();
			var bodies = new Dictionary<Collider, Component>(ReferenceEqualityComparer.Instance);
			foreach (Collider c in all)
				bodies[c] = c.Body;
			var shapes = all.ToDictionary(c => c, c => c.WorldShape(), ReferenceEqualityComparer.Instance);
			var boxes = all.ToDictionary(c => c, c => shapes[c].WorldBounds(), ReferenceEqualityComparer.Instance);

			var triggers = new HashSet<(Collider, Collider)>(new PairComparer());
			var solids = new HashSet<(Collider, Collider)>(new PairComparer());
			var contacts = new List<(Collider, Collider, Vector3, Vector3)>();
			for (int i = 0; i < all.Count; i++)
			{
				Collider m = all[i];
				Component mb = bodies[m];
				if (mb == null) continue;
				for (int j = 0; j < all.Count; j++)
				{
					Collider o = all[j];
					Component ob = bodies[o];
					if (i == j || (ob != null && j < i) || (ob != null && ReferenceEquals(ob, mb)) || Ignored(m, o)) continue;
					bool trigger = m.isTrigger || o.isTrigger;
					Rigidbody moving = Moving(mb) ?? Moving(ob);
					if (!trigger && moving == null) continue;
					if (!Overlaps(boxes[m], boxes[o])) continue;
					Vector3 point, normal;
					float depth;
					if (!shapes[m].Touches(shapes[o], out point, out normal, out depth)) continue;
					if (trigger)
					{
						triggers.Add((m, o));
						continue;
					}
					// Solid contact: push the moving body out and stop it going further in.
					solids.Add((m, o));
					if (!solidPairs.Contains((m, o)))
						contacts.Add((m, o, point, normal));
					Vector3 n = ReferenceEquals(moving, Moving(mb)) ? normal : -normal;
					moving.transform.position += n * depth;
					float into = Vector3.Dot(moving.velocity, n);
					if (into < 0f)
						moving.velocity -= n * into;
				}
			}

			HashSet<Collider> live = new HashSet<Collider>(all, ReferenceEqualityComparer.Instance);
			var previous = triggerPairs;
			triggerPairs = triggers;
			solidPairs = solids;
			foreach (var p in triggers)
			{
				string message = previous.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(p.Item1, message, p.Item2);
				Send(p.Item2, message, p.Item1);
			}
			foreach (var p in previous)
			{
				// As in Unity 4, a collider that was disabled, deactivated or destroyed gets no exit.
				if (triggers.Contains(p) || !live.Contains(p.Item1) || !live.Contains(p.Item2)) continue;
				Send(p.Item1, "OnTriggerExit", p.Item2);
				Send(p.Item2, "OnTriggerExit", p.Item1);
			}
			foreach (var (m, o, point, normal) in contacts)
			{
				Send(m, "OnCollisionEnter", new Collision(o, new ContactPoint(point, normal)));
				Send(o, "OnCollisionEnter", new Collision(m, new ContactPoint(point, -normal)));
			}
		}

		static Rigidbody Moving(Component body)
		{
			Rigidbody rb = body as Rigidbody;
			return rb != null && !rb.isKinematic ? rb : null;
		}

		static bool Overlaps(Bounds p, Bounds q)
		{
			Vector3 a = p.min, b = p.max, c = q.min, d = q.max;
			return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y && a.z <= d.z && c.z <= b.z;
		}
	}
}
