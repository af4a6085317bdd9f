// Stand-in for the Unity engine's player loop: the host-facing API that resets the engine, registers scenes and prefabs and runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		sealed class SceneLoadOperation : AsyncOperation
		{
			public int index, frames;
			public LoadSceneMode mode;
			public override float progress => isDone ? 1f : frames > 0 ? 0.9f : 0f;
		}

		public static Action<string> Output = Console.WriteLine;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static float FrameTime = 1f / 30f;
		public static bool QuitRequested { get; internal set; }
		public static event Action OnReset;
		internal static readonly List<string> sceneNames = new List<string>();
		static readonly List<Action> sceneBuilders = new List<Action>();
		static readonly List<SceneLoadOperation> loads = new List<SceneLoadOperation>();

		static partial void ResetInput();
		static partial void ResetIO();
		static partial void ProcessInput();
		static partial void ProcessPhysics();
		static partial void EndOfFrame();

		public static void Print(string line) => Output?.Invoke(line);
		public static GameObject[] Roots() => Runtime.objects.Where(g => !g.destroyed && !g.asset && g.transform.parent == null).ToArray();

		public static void Reset(string dataPath)
		{
			Runtime.Clear();
			sceneNames.Clear(); sceneBuilders.Clear(); loads.Clear();
			Resources.Reset();
			SceneManager.ResetEvents();
			Time.Reset(); Screen.Reset(); QualitySettings.Reset();
			QuitRequested = false;
			Application.persistent = Path.Combine(dataPath, "persistent");
			Application.cache = Path.Combine(dataPath, "cache");
			Directory.CreateDirectory(Application.persistent);
			Directory.CreateDirectory(Application.cache);
			PlayerPrefs.Load(Path.Combine(dataPath, "PlayerPrefs.json"));
			ResetInput();
			ResetIO();
			OnReset?.Invoke();
		}

		// As the engine's domain reload does on entering play, the scripts' static fields start anew: their first
		// values are kept at the first call and put back at every later one (readonly collections are emptied).
		static List<(FieldInfo field, object value)> firstStatics;

		public static void ReloadScripts(params string[] assemblies)
		{
			// Later calls only put back the kept values; static constructors are not run again, so
			// a readonly collection filled by one stays empty, unlike Unity's domain reload, which
			// runs them anew.
			if (firstStatics != null)
			{
				foreach (var (f, v) in firstStatics)
					if (!f.IsInitOnly) f.SetValue(null, CopyOf(v));
					else f.FieldType.GetMethod("Clear", Type.EmptyTypes)?.Invoke(f.GetValue(null), null);
				return;
			}
			firstStatics = new List<(FieldInfo, object)>();
			var types = AppDomain.CurrentDomain.GetAssemblies().Where(a => assemblies.Contains(a.GetName().Name))
				.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters).ToList();
			foreach (var t in types)
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			foreach (var t in types)
				foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral) firstStatics.Add((f, CopyOf(f.GetValue(null))));
		}

		static object CopyOf(object v)
		{
			if (v == null || v is string || v is Object || v is Delegate || v.GetType().IsValueType) return v;
			if (v is Array a) return a.Clone();
			if (v is System.Collections.IEnumerable)
				try { return Activator.CreateInstance(v.GetType(), v); } catch (MissingMethodException) { }
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
		}

		public static void AddResourcesFolder(string dir) => Resources.folders.Add(dir);
		public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) => Resources.makers[resourcesPath] = build;
		public static void RegisterResource(string path, Func<Object> make) => Resources.makers[path] = make;
		public static void RegisterScene(string name, Action build) { sceneNames.Add(name); sceneBuilders.Add(build); }
		internal static int SceneIndex(string name) => sceneNames.IndexOf(name);

		public static void CallRuntimeInitializeMethods(RuntimeInitializeLoadType type)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")))
			{
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var t in types)
					foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() is var a && a != null && a.loadType == type && m.GetParameters().Length == 0)
							try { m.Invoke(null, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		}

		internal static AsyncOperation RequestLoad(int index, string name, LoadSceneMode mode, bool async)
		{
			if (index < 0 || index >= sceneBuilders.Count)
			{
				Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			var op = new SceneLoadOperation { index = index, mode = mode, frames = async ? 0 : 1 };
			loads.Add(op);
			return async ? op : null;
		}

		static void LoadNow(SceneLoadOperation op)
		{
			var name = sceneNames[op.index];
			Print("[scene] loading " + name);
			var old = SceneManager.GetActiveScene();
			if (op.mode == LoadSceneMode.Single)
			{
				foreach (var g in Runtime.objects.ToArray())
					if (!g.destroyed && !g.asset && g.transform.parent == null && g.sceneData != Runtime.ddol) Runtime.DestroyNow(g);
				foreach (var s in Runtime.scenes.Where(s => s.loaded).ToArray()) { s.loaded = false; SceneManager.RaiseUnloaded(new Scene(s)); }
				Runtime.scenes.RemoveAll(s => !s.loaded);
			}
			var sd = new SceneData { name = name, buildIndex = op.index, handle = ++Runtime.sceneHandles };
			Runtime.scenes.Add(sd);
			Runtime.loadingScene = sd;
			Runtime.Suspend();
			try { sceneBuilders[op.index](); }
			catch (Exception e) { Debug.LogException(e); }
			finally
			{
				Runtime.loadingScene = null;
				if (op.mode == LoadSceneMode.Single) { Runtime.activeScene = sd; Time.levelLoad = Time.t; }
				Runtime.Resume();
			}
			op.Complete();
			SceneManager.RaiseLoaded(new Scene(sd), op.mode);
			if (op.mode == LoadSceneMode.Single)
			{
				SceneManager.RaiseActiveChanged(old, new Scene(sd));
				Runtime.Broadcast("OnLevelWasLoaded", op.index, true);
			}
		}

		static void ProcessLoads()
		{
			foreach (var op in loads.ToArray())
			{
				if (op.frames++ < 1 || !op.allowSceneActivation) continue;
				loads.Remove(op);
				LoadNow(op);
			}
		}

		public static void Frame(float dt = 1f / 30f)
		{
			Time.udt = dt; Time.ut += dt;
			// dt is used as given, with no cap by Time.maximumDeltaTime as Unity applies, so a
			// long frame also runs every fixed step it covers in the loop below.
			Time.dt = dt * Time.timeScale; Time.t += Time.dt;
			Time.frames++;
			ProcessInput();
			Runtime.StartPending();
			while (Time.fixedDeltaTime > 0f && Time.fixedT + Time.fixedDeltaTime <= Time.t + 1e-5f)
			{
				Time.fixedT += Time.fixedDeltaTime;
				Time.inFixed = true;
				try { Runtime.CallAll("FixedUpdate"); ProcessPhysics(); Runtime.ResumeCoroutines(Runtime.PhaseFixed); }
				finally { Time.inFixed = false; }
			}
			Runtime.StartPending();
			Runtime.CallAll("Update");
			Runtime.ResumeCoroutines(Runtime.PhaseUpdate);
			Runtime.ProcessInvokes();
			Runtime.CallAll("LateUpdate");
			Runtime.ResumeCoroutines(Runtime.PhaseEnd);
			EndOfFrame();
			Runtime.ProcessDestroyQueue();
			ProcessLoads();
		}

		public static void Run(float seconds)
		{
			float end = Time.ut + seconds - 1e-4f;
			while (Time.ut < end) Frame(FrameTime);
		}

		public static void Pause(bool paused)
		{
			Runtime.Broadcast("OnApplicationPause", paused, true);
			Runtime.Broadcast("OnApplicationFocus", !paused, true);
		}

		public static void Quit()
		{
			// Only the quit message is sent and the prefs saved; objects are not destroyed, so
			// OnDisable and OnDestroy do not follow as they do when a Unity player quits.
			Runtime.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}
}
