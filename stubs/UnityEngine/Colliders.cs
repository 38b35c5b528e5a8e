// Stand-in for the Unity engine, used because the real engine cannot be had here.

namespace UnityEngine {
	/// <summary>Moves by its velocity and angular velocity each physics step unless kinematic; no gravity, no response.</summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		/// <summary>Radians per second about world axes.</summary>
		public Vector3 angularVelocity;
		public bool isKinematic;
	}

	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The Rigidbody on this object or the nearest parent.</summary>
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		/// <summary>World axis-aligned box around the shape.</summary>
		public abstract Bounds bounds { get; }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		internal virtual bool IsSphere { get { return false; } }
		internal virtual float WorldRadius { get { return 0f; } }
	}

	/// <summary>Its shape is its world bounds: the box round its eight transformed corners.</summary>
	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get {
				Transform t = transform;
				Vector3 h = size * 0.5f;
				Bounds b = new Bounds(t.TransformPoint(center - h), Vector3.zero);
				for (int i = 1; i < 8; i++) {
					Vector3 corner = new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z);
					b.Encapsulate(t.TransformPoint(center + corner));
				}
				return b;
			}
		}
	}

	/// <summary>A sphere: center transformed, radius times the largest scale.</summary>
	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		public override Bounds bounds {
			get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius)); }
		}

		internal override bool IsSphere { get { return true; } }

		internal override float WorldRadius {
			get {
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}
}
