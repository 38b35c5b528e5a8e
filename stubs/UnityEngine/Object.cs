// Stand-in for the Unity engine, used because the real engine cannot be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	/// <summary>Base of every engine object. A destroyed object equals null and is false as a bool.</summary>
	public class Object {
		static int nextInstanceID;

		int m_InstanceID = ++nextInstanceID;
		string m_Name = "";
		internal bool destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public int GetInstanceID() { return m_InstanceID; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) {
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroyed at the end of the frame, or after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

		public static void DestroyObject(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

		/// <summary>Keeps the object's root across SceneManager.LoadScene.</summary>
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (target is Component) go = ((Component)target).gameObject;
			// The root is marked even when target sits under a parent. Unity acts only on root
			// GameObjects, or components on them; otherwise it logs a warning and keeps nothing.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, null, null, parent); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Clone(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Instantiate((Object)original, position, rotation);
		}

		/// <summary>Live components (or GameObjects) of the type on active objects, in an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			if (type == typeof(GameObject)) {
				foreach (GameObject go in Engine.objects) if (go.activeInHierarchy) found.Add(go);
			} else {
				foreach (Component c in Engine.components) {
					if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) found.Add(c);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		internal Object ShallowCopy() {
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++nextInstanceID;
			return copy;
		}
	}

	/// <summary>
	/// Instantiate: copies a hierarchy and every component's fields, then wakes the copy. References
	/// to objects inside the copied hierarchy are pointed at their copies; lists, arrays and
	/// [Serializable] classes are copied with the same rule; other references are kept.
	/// </summary>
	static class Cloner {
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (original is Component) source = ((Component)original).gameObject;
			if (source == null) {
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Engine.BeginDefer();
			try {
				GameObject root = CopyTree(source, map);
				root.name = source.name + "(Clone)";
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map)) {
					Component from = pair.Key as Component;
					if (from != null && !(from is Transform)) CopyFields(from, pair.Value, map);
				}
				Transform rt = root.transform;
				// Under a given parent the local pose is kept; else the original's world pose.
				if (parent != null) {
					rt.SetParent(parent, false);
				} else {
					rt.position = source.transform.position;
					rt.rotation = source.transform.rotation;
				}
				if (position.HasValue) rt.position = position.Value;
				if (rotation.HasValue) rt.rotation = rotation.Value;
			} finally {
				Engine.EndDefer();
			}
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map) {
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.SetActive(source.activeSelf);
			Transform st = source.transform, ct = copy.transform;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component cc = copy.AddComponentRaw(c.GetType());
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)cc).enabled = b.enabled;
				map[c] = cc;
			}
			foreach (Transform child in st.children) {
				GameObject cchild = CopyTree(child.gameObject, map);
				cchild.transform.SetParentRaw(ct);
			}
			return copy;
		}

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Engine bookkeeping lives in these bases and is not copied.
		static bool IsEngineBase(Type t) {
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != null && !IsEngineBase(t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(Fields)) {
					// Every instance field without [NonSerialized] is copied here, private ones
					// included. Unity's Instantiate copies only the fields its serializer keeps,
					// public or marked [SerializeField], so in Unity a plain private field starts
					// from its initializer instead of the original's value.
					if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map) {
			if (value == null || value is string) return value;
			Type t = value.GetType();
			if (t.IsValueType || value is Delegate) return value;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (value is Object) return value;
			Array array = value as Array;
			if (array != null) {
				if (array.Rank != 1) return value;
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(Remap(item, map));
				return list;
			}
			// The game's own [Serializable] classes; the framework's types are kept as they are.
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly) {
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			// Here the copy shares references the serializer would not copy with the original,
			// such as a Dictionary, a delegate or a two-dimensional array. In Unity such a field
			// is not serialized, and the copy keeps its own initial value.
			return value;
		}
	}
}
