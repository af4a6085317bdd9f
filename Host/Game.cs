// The host: does what the Unity engine did for the game (see README): creates the engine stand-in,
// registers the scene and prefab builders, calls the [RuntimeInitializeOnLoadMethod] methods and loads InitScene.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Game
	{
		public static string Root { get; } = FindRoot();

		static string FindRoot()
		{
			var dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (dir != null && !File.Exists(Path.Combine(dir.FullName, "OBTAVEL.sln")))
				dir = dir.Parent;
			return dir?.FullName ?? Directory.GetCurrentDirectory();
		}

		// Starts the game as a player does; first_scene replaces the settings' first scene.
		public static void Start(string data_path, string first_scene = null)
		{
			Load(data_path);
			SceneBuilders.Register(first_scene);
			EngineHost.CallRuntimeInitializeMethods(RuntimeInitializeLoadType.BeforeSceneLoad);
			SceneManager.LoadScene(OBTAVEL.SceneManagement.SceneLoaderBase.zero_scene);
			EngineHost.Frame();
			EngineHost.CallRuntimeInitializeMethods(RuntimeInitializeLoadType.AfterSceneLoad);
		}

		// A fresh engine whose scripts' static fields start anew, as at the program's start.
		public static void Load(string data_path)
		{
			EngineHost.Reset(data_path);
			foreach (var part in new[] { "001_OBTAVELAssetBundles", "002_OBTAVEL", "003_OBTAVEL" })
				EngineHost.AddResourcesFolder(Path.Combine(Root, part, "Resources"));
			foreach (var name in new[] { "OBTAVEL", "OBTAVELAssetBundles", "Assembly-CSharp", "DOTween", "Spine", "Plugins" })
				AppDomain.CurrentDomain.Load(name);
			EngineHost.ReloadScripts("OBTAVEL", "OBTAVELAssetBundles", "Assembly-CSharp");
		}

		public static string SceneName => SceneManager.GetActiveScene().name;

		// Finds an active object by its name or its path in the tree ("Canvas/Play").
		public static GameObject Find(string path)
		{
			var all = UnityEngine.Object.FindObjectsOfType<Transform>();
			return all.Where(t => t.name == path || PathOf(t).EndsWith("/" + path) || PathOf(t) == path)
				.Select(t => t.gameObject).LastOrDefault();
		}

		public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

		public static void Wait(float seconds) => EngineHost.Run(seconds);

		public static bool Tap(string path) => Hold(path, 0f);

		public static bool Hold(string path, float seconds)
		{
			var go = Find(path);
			if (go == null)
				return false;
			EngineHost.PointerDown(EngineHost.ScreenPositionOf(go));
			EngineHost.Frame();
			EngineHost.Run(seconds);
			EngineHost.PointerUp();
			EngineHost.Frame();
			return true;
		}

		// Drags an object to a point in world units, over a few frames.
		public static bool Drag(string path, Vector3 to)
		{
			var go = Find(path);
			if (go == null)
				return false;
			Vector2 from = EngineHost.ScreenPositionOf(go), end = EngineHost.WorldToScreen(to);
			EngineHost.PointerDown(from);
			EngineHost.Frame();
			for (int i = 1; i <= 10; i++) {
				EngineHost.PointerMove(Vector2.Lerp(from, end, i / 10f));
				EngineHost.Frame();
			}
			EngineHost.PointerUp();
			EngineHost.Frame();
			return true;
		}

		public static void Key(KeyCode key)
		{
			EngineHost.KeyDown(key);
			EngineHost.Frame();
		}

		// What the player sees: the active objects, their place, texts and animations.
		public static string Tree(string path = null)
		{
			var sb = new System.Text.StringBuilder();
			var roots = path == null
				? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
				: new[] { Find(path)?.transform }.Where(t => t != null);
			foreach (var t in roots)
				Describe(t, 0, sb);
			return sb.ToString();
		}

		static void Describe(Transform t, int depth, System.Text.StringBuilder sb)
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			sb.Append(new string(' ', depth * 2)).Append(t.name).Append(' ').Append(t.position);
			var text = t.GetComponent<UnityEngine.UI.Text>();
			if (text != null && !string.IsNullOrEmpty(text.text))
				sb.Append(" \"").Append(text.text).Append('"');
			var skeleton = t.GetComponent<Spine.Unity.SkeletonAnimation>();
			var animation = skeleton != null ? skeleton.AnimationName : EngineHost.AnimationOf(t.gameObject);
			if (animation != null)
				sb.Append(" [").Append(animation).Append(']');
			sb.AppendLine();
			foreach (Transform child in t)
				Describe(child, depth + 1, sb);
		}
	}
}
