// Stand-in for the Unity engine, used because the real engine cannot be had here.
// Engine is the host-facing part: it keeps every live object, runs the frames and sends the
// messages (Awake, Start, Update, ...) that Unity finds by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		static TextWriter output = Console.Out;

		/// <summary>Where the printed lines go (scene:, log:, url:, ad:, music:, quit).</summary>
		public static TextWriter Output { get { return output; } set { output = value ?? Console.Out; } }

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		// While a scene builder or Instantiate runs, Awake/OnEnable wait here in creation order.
		static int deferDepth;
		static readonly List<Component> pending = new List<Component>();

		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>Ends everything: objects (without messages), scenes, prefs cache, time, input, GUI, quit flag.</summary>
		public static void Reset() {
			foreach (Component c in components) c.destroyed = true;
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			components.Clear();
			behaviours.Clear();
			deferDepth = 0;
			pending.Clear();
			destroyQueue.Clear();
			delayedDestroys.Clear();
			MonoBehaviour.ResetState();
			SceneManager.ResetState();
			PlayerPrefs.ResetCache();
			Time.ResetState();
			InputState.ResetState();
			GUI.ResetState();
			Physics.ResetState();
			Screen.ResetState();
			QualitySettings.ResetState();
			Shader.ResetState();
			RenderSettings.skybox = null;
			Random.InitState(0);
			QuitRequested = false;
			output = Console.Out;
		}

		/// <summary>Runs one frame: Start, FixedUpdate, physics, Start, Update, coroutines and invokes, OnGUI, destroys.</summary>
		public static void Step() {
			Time.BeginFrame();
			StartReady();
			if (Time.timeScale > 0f) {
				SendToReady("FixedUpdate", null);
				Physics.Step(Time.deltaTime);
			}
			StartReady();
			SendToReady("Update", null);
			MonoBehaviour.RunCoroutinesAndInvokes();
			GUI.RunPass();
			ProcessDestroys();
			InputState.EndFrame();
		}

		public static void Step(int frames) {
			for (int i = 0; i < frames; i++) Step();
		}

		internal static void Print(string line) { output.WriteLine(line); }

		internal static void LogException(Exception e) {
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Print("log: " + e.GetType().Name + ": " + e.Message);
		}

		// ---- registry and lifetime ----

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Register(Component c) {
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) behaviours.Add(mb);
		}

		static void Unregister(Component c) {
			c.destroyed = true;
			components.Remove(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				behaviours.Remove(mb);
				MonoBehaviour.StopAll(mb);
			}
		}

		internal static void BeginDefer() { deferDepth++; }

		internal static void EndDefer() {
			if (--deferDepth > 0) return;
			deferDepth = 0;
			while (pending.Count > 0) {
				Component[] list = pending.ToArray();
				pending.Clear();
				foreach (Component c in list) {
					c.inPending = false;
					Sync(c);
				}
			}
		}

		/// <summary>Brings a component's Awake/OnEnable/OnDisable state in line with its object and flag.</summary>
		internal static void Sync(Component c) {
			if (c.destroyed || c.gameObject == null) return;
			if (!c.gameObject.activeInHierarchy) {
				if (c.enableCalled) {
					c.enableCalled = false;
					Send(c, "OnDisable", null);
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) MonoBehaviour.StopCoroutinesOf(mb);
				return;
			}
			if (deferDepth > 0) {
				if (!c.inPending) {
					c.inPending = true;
					pending.Add(c);
				}
				return;
			}
			if (!c.awoken) {
				c.awoken = true;
				Send(c, "Awake", null);
				if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			}
			Behaviour b = c as Behaviour;
			bool on = b == null || b.enabled;
			if (on && !c.enableCalled) {
				c.enableCalled = true;
				c.OnEngineEnable();
				Send(c, "OnEnable", null);
			} else if (!on && c.enableCalled) {
				c.enableCalled = false;
				Send(c, "OnDisable", null);
			}
		}

		internal static void SyncTree(GameObject go) {
			foreach (Component c in go.components.ToArray()) Sync(c);
			foreach (Transform child in go.transform.children.ToArray()) SyncTree(child.gameObject);
		}

		internal static void Destroy(Object obj, float delay) {
			if (obj == null) return;
			if (delay > 0f) delayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
			else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void ProcessDestroys() {
			for (int i = 0; i < delayedDestroys.Count; i++) {
				if (Time.now >= delayedDestroys[i].Value - Time.Tolerance) {
					destroyQueue.Add(delayedDestroys[i].Key);
					delayedDestroys.RemoveAt(i--);
				}
			}
			while (destroyQueue.Count > 0) {
				Object[] list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		/// <summary>OnDisable, then OnDestroy, then gone (== null from then on).</summary>
		internal static void DestroyNow(Object obj) {
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go == null && comp == null) {
				obj.destroyed = true;
				return;
			}
			if (comp is Transform) go = comp.gameObject;
			List<GameObject> gos = new List<GameObject>();
			List<Component> comps = new List<Component>();
			if (go != null) Collect(go, gos, comps);
			else comps.Add(comp);
			foreach (Component c in comps) {
				if (c.enableCalled && !c.destroyed) {
					c.enableCalled = false;
					Send(c, "OnDisable", null);
				}
			}
			foreach (Component c in comps) {
				if (c.awoken && !c.destroyed) Send(c, "OnDestroy", null);
			}
			if (go != null) go.transform.SetParentRaw(null);
			foreach (Component c in comps) {
				if (c.gameObject != null) c.gameObject.components.Remove(c);
				Unregister(c);
			}
			foreach (GameObject g in gos) {
				g.destroyed = true;
				objects.Remove(g);
			}
		}

		static void Collect(GameObject go, List<GameObject> gos, List<Component> comps) {
			gos.Add(go);
			comps.AddRange(go.components);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, gos, comps);
		}

		// ---- messages ----

		/// <summary>A method of that name (any access, inherited too) with at most one parameter.</summary>
		internal static MethodInfo FindMethod(Type type, string name) {
			Dictionary<string, MethodInfo> byName;
			if (!methodCache.TryGetValue(type, out byName)) {
				byName = new Dictionary<string, MethodInfo>();
				methodCache[type] = byName;
			}
			MethodInfo found;
			if (byName.TryGetValue(name, out found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(flags)) {
					if (m.Name == name && m.GetParameters().Length <= 1) {
						found = m;
						break;
					}
				}
			}
			byName[name] = found;
			return found;
		}

		/// <summary>Calls the message on a MonoBehaviour; an exception is logged and the frame goes on.</summary>
		internal static void Send(Component c, string message, object arg) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			MethodInfo m = FindMethod(mb.GetType(), message);
			if (m != null) Call(mb, m, arg);
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, object arg) {
			try {
				object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { arg } : null);
				// A message written as a coroutine (IEnumerator Start) runs as one.
				IEnumerator routine = result as IEnumerator;
				if (routine != null) mb.StartCoroutine(routine);
				return result;
			} catch (Exception e) {
				LogException(e);
				return null;
			}
		}

		/// <summary>The message to every MonoBehaviour of an active object, enabled or not (as Unity's physics messages).</summary>
		internal static void SendToObject(GameObject go, string message, object arg) {
			if (go == null || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) {
				if (c.awoken && !c.destroyed) Send(c, message, arg);
			}
		}

		static bool IsReady(MonoBehaviour b) {
			return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void StartReady() {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.started && IsReady(b)) {
					b.started = true;
					Send(b, "Start", null);
				}
			}
		}

		/// <summary>The message to every started, enabled behaviour on an active object; before runs ahead of each call.</summary>
		internal static void SendToReady(string message, Action before) {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.started || !IsReady(b)) continue;
				MethodInfo m = FindMethod(b.GetType(), message);
				if (m == null) continue;
				if (before != null) before();
				Call(b, m, null);
			}
		}
	}
}
