// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are the host's registered
// build actions; loading is done by Engine (EngineRunner.cs).
using System;

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single }

	public struct Scene {
		public string name { get; internal set; }
	}

	public static class SceneManager {
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		internal static void Loaded(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);
		internal static void Clear() => sceneLoaded = null;

		public static Scene GetActiveScene() => new Scene { name = Engine.scenes.TryGetValue(Engine.activeScene, out var s) ? s.name : "" };

		// Loads at the end of the current frame, as Unity does.
		public static void LoadScene(string sceneName) { int i = Engine.SceneIndex(sceneName); if (Engine.CanLoad(i, sceneName)) Engine.pendingLoad = i; }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.CanLoad(sceneBuildIndex, sceneBuildIndex.ToString()) ? Engine.LoadAsync(sceneBuildIndex) : null;
		public static AsyncOperation LoadSceneAsync(string sceneName) { int i = Engine.SceneIndex(sceneName); return Engine.CanLoad(i, sceneName) ? Engine.LoadAsync(i) : null; }
	}
}
