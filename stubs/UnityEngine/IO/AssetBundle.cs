// Stand-in for UnityEngine: AssetBundle (a zip of placeholder assets), AssetBundleManifest and their async requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		AssetBundle() { }

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			return Open(File.ReadAllBytes(path), Path.GetFileName(path));
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));

		public static AssetBundle LoadFromMemory(byte[] binary) => Open(binary, "");

		internal static AssetBundle Open(byte[] data, string name)
		{
			var bundle = new AssetBundle { name = name };
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (var e in zip.Entries.Where(e => e.Name.Length > 0))
						using (var s = e.Open()) { var m = new MemoryStream(); s.CopyTo(m); bundle.entries[e.FullName] = m.ToArray(); }
			}
			catch (InvalidDataException) { Debug.LogError("Failed to decompress data for the AssetBundle '" + name + "'."); return null; }
			return bundle;
		}

		Object Asset(string entry)
		{
			if (loaded.TryGetValue(entry, out var o) && o != null) return o;
			string text = System.Text.Encoding.UTF8.GetString(entries[entry]), ext = Path.GetExtension(entry).ToLowerInvariant(), asset = Path.GetFileNameWithoutExtension(entry);
			if (asset == "AssetBundleManifest" && ext == ".json") o = new AssetBundleManifest(text);
			else if (ext == ".clip")
			{
				// A .clip entry holds only a length in seconds, or 1 when the text does not parse,
				// and becomes a one-channel 44100 Hz clip of that length (2.5 gives 110250
				// samples). A Unity bundle's clip carries its recorded audio instead.
				float seconds = float.TryParse(text.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : 1f;
				o = AudioClip.Create(asset, Mathf.Max(1, Mathf.RoundToInt(seconds * 44100)), 1, 44100, false);
			}
			else o = new TextAsset(text);
			o.name = asset;
			return loaded[entry] = o;
		}

		IEnumerable<Object> Assets(Type type) => entries.Keys.Select(Asset).Where(type.IsInstanceOfType);

		public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
		public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
		public Object LoadAsset(string name, Type type) => entries.Keys
			.Where(e => string.Equals(e, name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Path.GetFileNameWithoutExtension(e), name, StringComparison.OrdinalIgnoreCase))
			.Select(Asset).FirstOrDefault(type.IsInstanceOfType);

		public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
		public T[] LoadAllAssets<T>() where T : Object => Assets(typeof(T)).Cast<T>().ToArray();
		public Object[] LoadAllAssets(Type type) => Assets(type).ToArray();
		public AssetBundleRequest LoadAllAssetsAsync<T>() => new AssetBundleRequest(LoadAllAssets(typeof(T)));
		public AssetBundleRequest LoadAllAssetsAsync(Type type) => new AssetBundleRequest(LoadAllAssets(type));

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var o in loaded.Values) DestroyImmediate(o);
			loaded.Clear();
			DestroyImmediate(this);
		}
	}

	public class AssetBundleManifest : Object
	{
		readonly Dictionary<string, Hash128> bundles = new Dictionary<string, Hash128>();

		internal AssetBundleManifest(string json)
		{
			using (var doc = JsonDocument.Parse(json))
				foreach (var b in doc.RootElement.GetProperty("bundles").EnumerateArray())
					bundles[b.GetProperty("name").GetString()] = b.TryGetProperty("hash", out var h) ? Hash128.Parse(h.GetString()) : default;
		}

		public string[] GetAllAssetBundles() => bundles.Keys.ToArray();
		public Hash128 GetAssetBundleHash(string assetBundleName) => bundles.TryGetValue(assetBundleName, out var h) ? h : default;
	}

	// Loaded at once, reported done on the next frame, as the engine's background loads are.
	public class AssetBundleCreateRequest : AsyncOperation
	{
		readonly int frame = Time.frameCount;
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; }
		public AssetBundle assetBundle { get; }
		public override bool isDone { get { if (Time.frameCount > frame) Complete(); return base.isDone; } }
		public override float progress => isDone ? 1f : 0f;
	}

	/// <summary>
	/// Like the create request, this holds assets that are already loaded and only reports done
	/// from the next frame, whereas Unity loads them in the background.
	/// </summary>
	public class AssetBundleRequest : AsyncOperation
	{
		readonly int frame = Time.frameCount;
		internal AssetBundleRequest(Object[] assets) { allAssets = assets; }
		public Object asset => allAssets.FirstOrDefault();
		public Object[] allAssets { get; }
		public override bool isDone { get { if (Time.frameCount > frame) Complete(); return base.isDone; } }
		public override float progress => isDone ? 1f : 0f;
	}
}
