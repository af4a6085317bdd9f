// Stand-in for UnityEngine: PlayerPrefs, kept in a JSON file in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{

	public class PlayerPrefs
	{
		sealed class Store { public Dictionary<string, int> i { get; set; } = new Dictionary<string, int>(); public Dictionary<string, string> s { get; set; } = new Dictionary<string, string>(); }
		static Store store = new Store();
		static string file;

		internal static void Load(string path)
		{
			file = path;
			try { store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store(); }
			catch (Exception e) { Debug.LogWarning("PlayerPrefs could not be read: " + e.Message); store = new Store(); }
		}
		static void Remove(string key) { store.i.Remove(key); store.s.Remove(key); }
		/// <summary>
		/// Each Set call in this stub writes the whole store to disk at once. Unity keeps changes
		/// in memory until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); store.i[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); store.s[key] = value ?? ""; Save(); }
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => store.i.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => store.s.TryGetValue(key, out var v) ? v : defaultValue;
		public static bool HasKey(string key) => store.i.ContainsKey(key) || store.s.ContainsKey(key);
		public static void Save()
		{
			if (string.IsNullOrEmpty(file)) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
