// Stand-in for UnityEngine: Resources, read from plain files under the host's Resources folders and from registered prefabs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExts = { ".txt", ".csv", ".json", ".xml", ".bytes", ".html", ".htm", ".yaml" };
		internal static readonly List<string> folders = new List<string>();
		internal static readonly Dictionary<string, Func<Object>> makers = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, List<Object>> loaded = new Dictionary<string, List<Object>>();
		internal static void Reset() { folders.Clear(); makers.Clear(); loaded.Clear(); }

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			if (loaded.TryGetValue(path, out var list))
				foreach (var o in list) if (o != null && Matches(o, type)) return Pick(o, type);
			var made = Make(path, type);
			if (made == null) return null;
			if (!loaded.ContainsKey(path)) loaded[path] = new List<Object>();
			loaded[path].Add(made);
			return Pick(made, type);
		}
		static bool Matches(Object o, Type type) => type.IsInstanceOfType(o) || o is GameObject g && typeof(Component).IsAssignableFrom(type) && g.GetComponent(type) != null;
		static Object Pick(Object o, Type type) => type.IsInstanceOfType(o) ? o : ((GameObject)o).GetComponent(type);
		static Object Make(string path, Type type)
		{
			if (makers.TryGetValue(path, out var make))
			{
				Runtime.buildingAsset++;
				Object o;
				try { o = make(); } finally { Runtime.buildingAsset--; }
				if (o != null && Matches(o, type)) return o;
				if (o != null) { loaded[path] = new List<Object> { o }; return null; }
			}
			foreach (var dir in folders)
			{
				var full = Path.Combine(dir, path);
				foreach (var f in Directory.Exists(Path.GetDirectoryName(full)) ? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*") : new string[0])
				{
					var o = FromFile(f, type);
					if (o != null) return o;
				}
			}
			return null;
		}
		static Object FromFile(string file, Type type)
		{
			var ext = Path.GetExtension(file).ToLowerInvariant();
			var name = Path.GetFileNameWithoutExtension(file);
			if (ext == ".clip" && type.IsAssignableFrom(typeof(AudioClip)))
			{
				var s = File.ReadAllText(file).Trim();
				// A .clip file holds only a length in seconds as text, and an empty file means one
				// second. The clip has no sample data, unlike an audio asset that Unity imports.
				return new AudioClip(name, s.Length == 0 ? 1f : float.Parse(s, CultureInfo.InvariantCulture));
			}
			if (ext == ".json" && type.IsAbstract && typeof(ScriptableObject).IsAssignableFrom(type)) type = ConcreteOf(type);
			if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(ScriptableObject))
			{
				var so = (ScriptableObject)Runtime.Create(type, null);
				Runtime.InitSerialized(so, 0);
				JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
				so.name = name;
				Runtime.Send(so, "Awake");
				Runtime.Send(so, "OnEnable");
				return so;
			}
			if (textExts.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = name };
			return null;
		}

		// An asset file names its own class; a plain JSON file loaded as an abstract class is its one concrete subclass.
		static Type ConcreteOf(Type type) => AppDomain.CurrentDomain.GetAssemblies()
			.Where(a => a == type.Assembly || !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == type.Assembly.GetName().Name))
			.SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
			.FirstOrDefault(t => !t.IsAbstract && type.IsAssignableFrom(t)) ?? type;

		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			path = path.Replace('\\', '/').Trim('/');
			var paths = new List<string>();
			foreach (var dir in folders)
			{
				var full = Path.Combine(dir, path);
				if (!Directory.Exists(full)) continue;
				foreach (var f in Directory.GetFiles(full, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
					if (FromFileKind(f, systemTypeInstance)) paths.Add(Path.GetRelativePath(dir, f).Replace('\\', '/').Substring(0, Path.GetRelativePath(dir, f).Length - Path.GetExtension(f).Length));
			}
			paths.AddRange(makers.Keys.Where(k => path.Length == 0 || k.StartsWith(path + "/")));
			return paths.Distinct().Select(p => Load(p, systemTypeInstance)).Where(o => o != null).ToArray();
		}
		static bool FromFileKind(string f, Type type)
		{
			var ext = Path.GetExtension(f).ToLowerInvariant();
			return ext == ".clip" && type.IsAssignableFrom(typeof(AudioClip)) || ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(ScriptableObject) || textExts.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset));
		}

		/// <summary>
		/// This stub completes at once and unloads nothing. In Unity the operation runs over later
		/// frames and frees assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
		/// <summary>
		/// The body is empty, so the asset stays loaded. Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}
}
