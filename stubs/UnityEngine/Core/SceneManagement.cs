// Stand-in for UnityEngine.SceneManagement: scenes built in code by the host, loaded by name or build index.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly SceneData data;
		internal Scene(SceneData d) { data = d; }
		public string name => data?.name;
		public int buildIndex => data?.buildIndex ?? -1;
		public int handle => data?.handle ?? 0;
		public bool isLoaded => data != null && data.loaded;
		public bool IsValid() => data != null;
		/// <summary>
		/// The path is always built from the name under one fixed folder in this stub, unlike
		/// Unity, which gives the scene's own asset path.
		/// </summary>
		public string path => data == null ? "" : "Assets/Scenes/" + data.name + ".unity";
		public static bool operator ==(Scene a, Scene b) => a.data == b.data;
		public static bool operator !=(Scene a, Scene b) => a.data != b.data;
		public override bool Equals(object o) => o is Scene s && s.data == data;
		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;
		internal static void ResetEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
		internal static void RaiseUnloaded(Scene s) => sceneUnloaded?.Invoke(s);
		internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
		internal static void RaiseActiveChanged(Scene a, Scene b) => activeSceneChanged?.Invoke(a, b);

		public static int sceneCount => Runtime.scenes.Count(s => s.loaded);
		public static Scene GetActiveScene() => new Scene(Runtime.activeScene);
		/// <summary>
		/// Only an exact scene name matches here; Unity also accepts the scene's path as shown in
		/// the build settings.
		/// </summary>
		public static Scene GetSceneByName(string name) => new Scene(Runtime.scenes.FirstOrDefault(s => s.loaded && s.name == name));
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.RequestLoad(EngineHost.SceneIndex(sceneName), sceneName, mode, false);
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => EngineHost.RequestLoad(sceneBuildIndex, "#" + sceneBuildIndex, mode, false);
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => EngineHost.RequestLoad(EngineHost.SceneIndex(sceneName), sceneName, mode, true);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => EngineHost.RequestLoad(sceneBuildIndex, "#" + sceneBuildIndex, mode, true);
	}
}
