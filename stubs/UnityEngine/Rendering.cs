// Stand-in for the Unity engine, used because the real engine cannot be had here.
// Nothing is drawn: these keep the values the game sets and reads back.
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>A blank texture with a name and a size.</summary>
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class Shader : Object {
		static readonly Dictionary<string, float> globals = new Dictionary<string, float>();

		public static Shader Find(string name) { return new Shader { name = name }; }

		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }

		internal static void ResetState() { globals.Clear(); }
	}

	/// <summary>Keeps named properties (colours, floats, textures, offsets, scales).</summary>
	public class Material : Object {
		readonly Dictionary<string, object> props = new Dictionary<string, object>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			props = new Dictionary<string, object>(source.props);
		}

		/// <summary>True once the property has been set (the host sets what a shader would have).</summary>
		public bool HasProperty(string name) {
			return props.ContainsKey(name) || props.ContainsKey(name + "#offset") || props.ContainsKey(name + "#scale");
		}

		T Get<T>(string key, T fallback) {
			object v;
			return props.TryGetValue(key, out v) && v is T ? (T)v : fallback;
		}

		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) { return Get(name, new Color(0f, 0f, 0f, 0f)); }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { props[name + "#offset"] = value; }
		public void SetTextureScale(string name, Vector2 value) { props[name + "#scale"] = value; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material m_Shared;
		// True once material has made this renderer its own copy.
		[System.NonSerialized] bool m_OwnsMaterial;

		public Material sharedMaterial {
			get { return m_Shared; }
			set { m_Shared = value; m_OwnsMaterial = false; }
		}

		/// <summary>The first read makes a copy of the shared material for this renderer alone.</summary>
		public Material material {
			get {
				if (!m_OwnsMaterial && m_Shared != null) {
					m_Shared = new Material(m_Shared) { name = m_Shared.name + " (Instance)" };
					m_OwnsMaterial = true;
				}
				return m_Shared;
			}
			set { m_Shared = value; m_OwnsMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	/// <summary>3D text; the console player's screen command lists it.</summary>
	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour {
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public static class RenderSettings {
		public static Material skybox;
	}

	/// <summary>Only the level-of-detail settings.</summary>
	public class Terrain : Behaviour {
		public float basemapDistance = 1000f;
		public float detailObjectDensity = 1f;
		public float detailObjectDistance = 80f;
		public float heightmapPixelError = 5f;
		public float treeDistance = 5000f;
		public int treeMaximumFullLODCount = 50;
	}

	/// <summary>Editor drawing; does nothing here.</summary>
	public static class Gizmos {
		public static Color color;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
