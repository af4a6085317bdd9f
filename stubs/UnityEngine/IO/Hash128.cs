// Stand-in for UnityEngine: Hash128 and Caching (the asset bundle cache, a folder under Application.temporaryCachePath).
using System;
using System.IO;

namespace UnityEngine
{
	[Serializable]
	public struct Hash128 : IEquatable<Hash128>
	{
		uint u0, u1, u2, u3;

		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { u0 = u32_0; u1 = u32_1; u2 = u32_2; u3 = u32_3; }

		public bool isValid => (u0 | u1 | u2 | u3) != 0;

		public static Hash128 Parse(string hashString)
		{
			var u = new uint[4];
			hashString = (hashString ?? "").Trim();
			for (int i = 0; i < Math.Min(32, hashString.Length); i += 2)
				u[i / 8] |= Convert.ToUInt32(hashString.Substring(i, Math.Min(2, hashString.Length - i)), 16) << (i % 8 * 4);
			return new Hash128(u[0], u[1], u[2], u[3]);
		}

		public override string ToString()
		{
			var s = new System.Text.StringBuilder(32);
			foreach (var u in new[] { u0, u1, u2, u3 })
				for (int i = 0; i < 4; i++) s.Append(((u >> (i * 8)) & 0xFF).ToString("x2"));
			return s.ToString();
		}

		public bool Equals(Hash128 o) => u0 == o.u0 && u1 == o.u1 && u2 == o.u2 && u3 == o.u3;
		public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
		public override int GetHashCode() => HashCode.Combine(u0, u1, u2, u3);
		public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
		public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
	}

	public static class Caching
	{
		static string Root => Path.Combine(Application.temporaryCachePath, "UnityCache");

		internal static string BundleName(string url)
		{
			if (Uri.TryCreate(url, UriKind.Absolute, out var uri)) url = uri.AbsolutePath;
			return Path.GetFileName(url.TrimEnd('/'));
		}

		internal static string DataFile(string url, Hash128 hash) => Path.Combine(Root, BundleName(url), hash.ToString(), "__data");

		public static bool IsVersionCached(string url, Hash128 hash) => hash.isValid && File.Exists(DataFile(url, hash));

		/// <summary>
		/// This stub removes the bundle's whole cache folder, answers true even when there was
		/// none, and throws if a delete fails, while Unity reports a failed clearing by returning
		/// false.
		/// </summary>
		public static bool ClearAllCachedVersions(string assetBundleName)
		{
			var dir = Path.Combine(Root, BundleName(assetBundleName));
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
			return true;
		}

		public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash)
		{
			var dir = Path.Combine(Root, BundleName(assetBundleName));
			if (Directory.Exists(dir))
				foreach (var d in Directory.GetDirectories(dir))
					if (Path.GetFileName(d) != hash.ToString()) Directory.Delete(d, true);
			return true;
		}
	}
}
