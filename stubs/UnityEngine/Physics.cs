// Stand-in for the Unity engine, used because the real engine cannot be had here.
// Shapes are a box (its world bounds) or a sphere; bodies move by their velocities and overlaps
// send OnTriggerStay / OnCollisionEnter / OnCollisionStay. No collision response, no gravity.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct LayerMask {
		// The project's layer table.
		static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Car", "Car Trigger", "Track Barriers", "Road", "Kerb", "", "", "",
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
		};

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.value = intVal; return m; }

		/// <summary>-1 for a name not in the table.</summary>
		public static int NameToLayer(string layerName) {
			if (string.IsNullOrEmpty(layerName)) return -1;
			return Array.IndexOf(names, layerName);
		}

		public static int GetMask(params string[] layerNames) {
			int mask = 0;
			foreach (string n in layerNames) {
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public struct ContactPoint {
		public Vector3 point;
		/// <summary>From the other collider toward this one.</summary>
		public Vector3 normal;
		public Collider thisCollider, otherCollider;
	}

	/// <summary>What one side of a contact is told: the other collider, its object, the contact.</summary>
	public class Collision {
		public Collider collider;
		public Rigidbody rigidbody;
		public ContactPoint[] contacts;
		/// <summary>This body's velocity minus the other's.</summary>
		public Vector3 relativeVelocity;

		/// <summary>The other's Rigidbody object if it has one, else its collider's.</summary>
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;

		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		/// <summary>The hit Rigidbody's transform, else the collider's.</summary>
		public Transform transform {
			get {
				if (collider == null) return null;
				Rigidbody rb = collider.attachedRigidbody;
				return rb != null ? rb.transform : collider.transform;
			}
		}
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2); // all but "Ignore Raycast"
		public const int AllLayers = ~0;

		const int CarLayer = 8, CarTriggerLayer = 9;

		struct Shape {
			public Collider collider;
			public Rigidbody body;
			public Bounds bounds;
			public bool sphere;
			public Vector3 center;
			public float radius;
			public int layer;
		}

		// Pairs of colliders that touched in the last step, for Enter then Stay.
		static HashSet<long> contacts = new HashSet<long>();

		internal static void ResetState() { contacts = new HashSet<long>(); }

		static List<Shape> Shapes(int layerMask) {
			List<Shape> list = new List<Shape>();
			foreach (Component c in Engine.components) {
				Collider col = c as Collider;
				if (col == null || col.destroyed || !col.enabled || !col.gameObject.activeInHierarchy) continue;
				int layer = col.gameObject.layer;
				if ((layerMask & (1 << layer)) == 0) continue;
				Shape s = new Shape { collider = col, body = col.attachedRigidbody, bounds = col.bounds, sphere = col.IsSphere, layer = layer };
				s.center = s.bounds.center;
				s.radius = col.WorldRadius;
				list.Add(s);
			}
			return list;
		}

		static bool Overlap(Shape a, Shape b) {
			if (a.sphere && b.sphere) return (a.center - b.center).sqrMagnitude <= (a.radius + b.radius) * (a.radius + b.radius);
			if (a.sphere) return b.bounds.SqrDistance(a.center) <= a.radius * a.radius;
			if (b.sphere) return a.bounds.SqrDistance(b.center) <= b.radius * b.radius;
			return a.bounds.Intersects(b.bounds);
		}

		// The project's collision matrix: "Car Trigger" meets only "Car".
		static bool LayersMeet(int a, int b) {
			if (a == CarTriggerLayer) return b == CarLayer;
			if (b == CarTriggerLayer) return a == CarLayer;
			return true;
		}

		internal static void Step(float dt) {
			foreach (Component c in Engine.components.ToArray()) {
				Rigidbody rb = c as Rigidbody;
				if (rb == null || rb.destroyed || rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
				Transform t = rb.transform;
				t.position += rb.velocity * dt;
				float w = rb.angularVelocity.magnitude;
				if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * t.rotation;
			}

			List<Shape> shapes = Shapes(AllLayers);
			List<KeyValuePair<Shape, Shape>> triggers = new List<KeyValuePair<Shape, Shape>>();
			List<KeyValuePair<Shape, Shape>> touches = new List<KeyValuePair<Shape, Shape>>();
			HashSet<long> touching = new HashSet<long>();
			for (int i = 0; i < shapes.Count; i++) {
				for (int j = i + 1; j < shapes.Count; j++) {
					Shape a = shapes[i], b = shapes[j];
					// Kinematic bodies still trade collision messages with static colliders and
					// with each other here, while Unity sends none for those pairs and sends them
					// only trigger messages.
					if ((a.body == null && b.body == null) || a.body == b.body) continue;
					if (!LayersMeet(a.layer, b.layer) || !Overlap(a, b)) continue;
					if (a.collider.isTrigger || b.collider.isTrigger) triggers.Add(new KeyValuePair<Shape, Shape>(a, b));
					else touches.Add(new KeyValuePair<Shape, Shape>(a, b));
				}
			}

			// Messages go out after every pair is found, so handlers that move things do not change this step.
			foreach (KeyValuePair<Shape, Shape> p in triggers) {
				// Only OnTriggerStay goes out, once each step the pair overlaps. Unlike Unity, no
				// OnTriggerEnter or OnTriggerExit is ever sent, and nothing tells a touching pair
				// that it has parted, since there is no OnCollisionExit.
				SendBoth(p.Key, "OnTriggerStay", p.Value.collider);
				SendBoth(p.Value, "OnTriggerStay", p.Key.collider);
			}
			HashSet<long> before = contacts;
			contacts = touching;
			foreach (KeyValuePair<Shape, Shape> p in touches) {
				long key = PairKey(p.Key.collider, p.Value.collider);
				touching.Add(key);
				string message = before.Contains(key) ? "OnCollisionStay" : "OnCollisionEnter";
				Vector3 min = Vector3.Max(p.Key.bounds.min, p.Value.bounds.min), max = Vector3.Min(p.Key.bounds.max, p.Value.bounds.max);
				Vector3 point = (min + max) * 0.5f;
				SendBoth(p.Key, message, MakeCollision(p.Key, p.Value, point));
				SendBoth(p.Value, message, MakeCollision(p.Value, p.Key, point));
			}
		}

		static long PairKey(Collider a, Collider b) {
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		// To the collider's object and, when another, its Rigidbody's object.
		static void SendBoth(Shape s, string message, object arg) {
			Engine.SendToObject(s.collider.gameObject, message, arg);
			if (s.body != null && s.body.gameObject != s.collider.gameObject) Engine.SendToObject(s.body.gameObject, message, arg);
		}

		// The normal points from the other toward this one: across the flat axis the two boxes overlap
		// least on (so a long wall pushes straight out of its face), else between the centres.
		static Collision MakeCollision(Shape self, Shape other, Vector3 point) {
			Vector3 n = self.center - other.center;
			if (!self.sphere && !other.sphere) {
				float ox = Math.Min(self.bounds.max.x, other.bounds.max.x) - Math.Max(self.bounds.min.x, other.bounds.min.x);
				float oz = Math.Min(self.bounds.max.z, other.bounds.max.z) - Math.Max(self.bounds.min.z, other.bounds.min.z);
				n = ox < oz ? new Vector3(n.x, 0f, 0f) : new Vector3(0f, 0f, n.z);
			}
			// The normal never has a y part, so a body resting on another gets a sideways or
			// straight-up normal, and each contact has one point at the centre of the overlap.
			// Unity reports the real surface normals and a point for each contact.
			n.y = 0f;
			n = n.sqrMagnitude > 1e-10f ? n.normalized : Vector3.up;
			Vector3 v = self.body != null ? self.body.velocity : Vector3.zero;
			Vector3 ov = other.body != null ? other.body.velocity : Vector3.zero;
			ContactPoint cp = new ContactPoint { point = point, normal = n, thisCollider = self.collider, otherCollider = other.collider };
			return new Collision { collider = other.collider, rigidbody = other.body, contacts = new ContactPoint[] { cp }, relativeVelocity = v - ov };
		}

		// ---- queries (triggers are hit) ----

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			List<RaycastHit> hits = Cast(origin, direction.normalized, 0f, maxDistance, layerMask);
			hitInfo = new RaycastHit();
			foreach (RaycastHit h in hits) {
				if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
			}
			return hitInfo.collider != null;
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Cast(origin, direction.normalized, radius, maxDistance, layerMask).ToArray();
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) {
			return OverlapBox(center, halfExtents, Quaternion.identity, DefaultRaycastLayers);
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = DefaultRaycastLayers) {
			// The query is the axis-aligned box around the turned one, so a rotated box can report
			// colliders near its corners that Unity's exact oriented test would not.
			Bounds box = new Bounds(center, Vector3.zero);
			for (int i = 0; i < 8; i++) {
				Vector3 corner = new Vector3((i & 1) != 0 ? halfExtents.x : -halfExtents.x, (i & 2) != 0 ? halfExtents.y : -halfExtents.y, (i & 4) != 0 ? halfExtents.z : -halfExtents.z);
				box.Encapsulate(center + orientation * corner);
			}
			Shape query = new Shape { bounds = box, center = center };
			List<Collider> found = new List<Collider>();
			foreach (Shape s in Shapes(layerMask)) {
				if (Overlap(query, s)) found.Add(s.collider);
			}
			return found.ToArray();
		}

		// A ray (radius 0) misses shapes that hold its origin; a swept sphere hits them at distance 0.
		static List<RaycastHit> Cast(Vector3 o, Vector3 d, float radius, float maxDistance, int layerMask) {
			List<RaycastHit> hits = new List<RaycastHit>();
			if (d.sqrMagnitude < 1e-12f) return hits;
			foreach (Shape s in Shapes(layerMask)) {
				float t;
				bool inside;
				if (!Enter(s, o, d, radius, out t, out inside) || t > maxDistance) continue;
				if (inside && radius == 0f) continue;
				Vector3 at = o + d * t;
				// For a shape that holds the sphere's start, Unity sets distance 0, point to the
				// zero vector and normal opposite the sweep. Here only the distance is 0, and
				// point and normal are worked out from the shape.
				Vector3 point = radius == 0f ? at : (s.sphere ? s.center + (at - s.center).normalized * s.radius : s.bounds.ClosestPoint(at));
				hits.Add(new RaycastHit { point = point, normal = Normal(s, point, d), distance = t, collider = s.collider });
			}
			return hits;
		}

		static bool Enter(Shape s, Vector3 o, Vector3 d, float radius, out float t, out bool inside) {
			t = 0f;
			inside = false;
			if (s.sphere) {
				float r = s.radius + radius;
				Vector3 oc = o - s.center;
				float b = Vector3.Dot(oc, d), c = oc.sqrMagnitude - r * r;
				if (c <= 0f) { inside = true; return true; }
				float disc = b * b - c;
				t = -b - Mathf.Sqrt(Math.Max(disc, 0f));
				return disc >= 0f && t >= 0f;
			}
			// Slabs of the box grown by the radius.
			Vector3 min = s.bounds.min - Vector3.one * radius, max = s.bounds.max + Vector3.one * radius;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float oa = Axis(o, i), da = Axis(d, i), lo = Axis(min, i), hi = Axis(max, i);
				if (Math.Abs(da) < 1e-9f) {
					if (oa < lo || oa > hi) return false;
					continue;
				}
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmax < Math.Max(tmin, 0f)) return false;
			inside = tmin < 0f;
			t = Math.Max(tmin, 0f);
			return true;
		}

		static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		static Vector3 Normal(Shape s, Vector3 point, Vector3 d) {
			Vector3 n = point - s.center;
			if (!s.sphere) {
				// The face whose axis the point is furthest out along.
				Vector3 e = s.bounds.extents, r = new Vector3(Div(n.x, e.x), Div(n.y, e.y), Div(n.z, e.z));
				float ax = Math.Abs(r.x), ay = Math.Abs(r.y), az = Math.Abs(r.z);
				n = ax >= ay && ax >= az ? new Vector3(r.x, 0f, 0f) : ay >= az ? new Vector3(0f, r.y, 0f) : new Vector3(0f, 0f, r.z);
			}
			return n.sqrMagnitude > 1e-12f ? n.normalized : -d;
		}

		static float Div(float a, float b) { return b > 0f ? a / b : 0f; }
	}
}
