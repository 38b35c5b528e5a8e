// Stand-in for the Unity engine, used because the real engine cannot be had here.
// A scene is a builder the host registers; loading runs it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine {
	/// <summary>Loads here finish at once.</summary>
	public class AsyncOperation : YieldInstruction {
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		internal string m_Name;

		public string name { get { return m_Name; } }
	}

	public static class SceneManager {
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static string activeScene = "";

		/// <summary>The host's builder for a scene name: it creates the scene's objects.</summary>
		public static void RegisterScene(string name, Action build) { builders[name] = build; }

		/// <summary>After a single load destroyed the old scene's objects, before the builder runs.</summary>
		public static event UnityAction<Scene> sceneUnloaded;

		public static Scene GetActiveScene() { return new Scene { m_Name = activeScene }; }

		/// <summary>
		/// Destroys every root object not kept by DontDestroyOnLoad, prints "scene: NAME", runs the
		/// builder, then Awake/OnEnable of what it made, in creation order.
		/// </summary>
		public static void LoadScene(string sceneName) { Load(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		/// <summary>Additive runs the builder and keeps what is there; the active scene stays.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
			Load(sceneName, mode);
			return new AsyncOperation();
		}

		static void Load(string sceneName, LoadSceneMode mode) {
			Action build;
			if (sceneName == null || !builders.TryGetValue(sceneName, out build)) {
				Engine.Print("log: Scene '" + sceneName + "' couldn't be loaded");
				return;
			}
			if (mode == LoadSceneMode.Single) {
				foreach (GameObject go in Engine.objects.ToArray()) {
					if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) Engine.DestroyNow(go);
				}
				if (sceneUnloaded != null && activeScene != "") sceneUnloaded(GetActiveScene());
				activeScene = sceneName;
				Engine.Print("scene: " + sceneName);
			}
			Engine.BeginDefer();
			try {
				build();
			} catch (Exception e) {
				Engine.LogException(e);
			} finally {
				Engine.EndDefer();
			}
		}

		internal static void ResetState() {
			builders.Clear();
			activeScene = "";
			sceneUnloaded = null;
		}
	}
}
