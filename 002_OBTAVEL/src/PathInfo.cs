/*
 * Where a language's file lives: prefix (a folder, a Resources path or a URL), then the language
 * name, then postfix. With lang_folder the language is a folder of its own (prefix/English/postfix);
 * otherwise it starts the file name (prefix/english.locale). No language (None) leaves it out.
 */
using System;
using UnityEngine;

namespace OBTAVEL
{
	[Serializable]
	public struct PathInfo
	{
		public string prefix;
		public string postfix;
		public bool lang_folder;

		public PathInfo(string postfix, bool lang_folder)
		{
			prefix = string.Empty;
			this.postfix = postfix;
			this.lang_folder = lang_folder;
		}

		public PathInfo(string prefix, string postfix) : this(postfix, false)
		{
			this.prefix = prefix;
		}

		// The path of an asset bundle: bundle names are lower case.
		public string Path(Languages.Language lang)
		{
			return BuildResource(lang, false);
		}

		public string BuildResource(Languages.Language lang, bool keep_case)
		{
			string name = lang == Languages.Language.None ? string.Empty : keep_case ? lang.ToString() : lang.ToString().ToLowerInvariant();
			if (lang_folder && name.Length > 0)
				name += "/";
			return (string.IsNullOrEmpty(prefix) ? string.Empty : prefix.TrimEnd('/') + "/") + name + postfix;
		}

		public static string GetPlatformFolderName()
		{
			switch (Application.platform) {
				case RuntimePlatform.Android: return "Android";
				case RuntimePlatform.IPhonePlayer: return "iOS";
				case RuntimePlatform.WebGLPlayer: return "WebGL";
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.OSXEditor: return "OSX";
				default: return "Windows";
			}
		}

		public static bool operator ==(PathInfo a, PathInfo b)
		{
			return a.prefix == b.prefix && a.postfix == b.postfix && a.lang_folder == b.lang_folder;
		}

		public static bool operator !=(PathInfo a, PathInfo b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is PathInfo other && this == other;
		}

		public override int GetHashCode()
		{
			return (prefix + "|" + postfix).GetHashCode();
		}
	}
}
