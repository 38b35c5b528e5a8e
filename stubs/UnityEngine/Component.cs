// Stand-in for the Unity engine, used because the real engine cannot be had here.
using System;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_GameObject;
		// Message state: Awake sent, OnEnable sent (and not yet OnDisable), Start sent, waiting for Awake.
		internal bool awoken, enableCalled, started, inPending;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }

		public override string name {
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
		}

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>Hook for the engine's own components when they become enabled (AudioSource.playOnAwake).</summary>
		internal virtual void OnEngineEnable() { }
	}

	public class Behaviour : Component {
		bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.Sync(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}
}
