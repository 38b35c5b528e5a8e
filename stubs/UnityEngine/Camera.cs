// Stand-in for the Unity engine, used because the real engine cannot be had here.

namespace UnityEngine {
	/// <summary>Renders nothing; projects points with a plain perspective over its part of the screen.</summary>
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		/// <summary>Viewport in 0..1 screen units.</summary>
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (Component c in Engine.components) {
					Camera cam = c as Camera;
					if (cam != null && !cam.destroyed && cam.isActiveAndEnabled && cam.gameObject.tag == "MainCamera") return cam;
				}
				return null;
			}
		}

		public Rect pixelRect {
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

		public void Render() { }

		/// <summary>Screen pixels (origin bottom-left) to a ray from the camera.</summary>
		public Ray ScreenPointToRay(Vector3 position) {
			Rect p = pixelRect;
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float nx = (position.x - p.x) / p.width * 2f - 1f, ny = (position.y - p.y) / p.height * 2f - 1f;
			Vector3 local = new Vector3(nx * tan * aspect, ny * tan, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}

		/// <summary>World point to screen pixels (origin bottom-left); z is the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Rect p = pixelRect;
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			float nx = local.x / (z * tan * aspect), ny = local.y / (z * tan);
			return new Vector3(p.x + (nx + 1f) * 0.5f * p.width, p.y + (ny + 1f) * 0.5f * p.height, local.z);
		}
	}
}
