/*
 * Loads one language's localization text as a LoadableObject. For a URL identifier, GetInstruction
 * first tries a versioned cache file under temporaryCachePath. Otherwise it downloads, parses,
 * reports through onDone and writes the raw text to the cache on success. Non-URL identifiers are
 * read from Resources instead, and each path ends by calling onDone with the parsed
 * LocalizationText or a failure flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace OBTAVEL.Localization {

	public class LoadableLangText : LoadableObject {
		public const string cacheFolder = "/CachedText/";
		readonly TextFormat format;
		readonly Languages.Language targetLang;
		readonly LoadResult onDone;
		public LocalizationText result;

		public override float progress {
			get {
				return Mathf.Repeat(Time.time, 1);
			}
		}

		/// <summary>
		/// The identifier passed to the base comes from path.BuildResource for the target language;
		/// unsupported formats log an error and leave the fields unset.
		/// </summary>
		public LoadableLangText(PathInfo path, TextFormat format, LoadResult onDone, Languages.Language targetLang = Languages.Language.None) : base(path.BuildResource(targetLang, true)) {
			if (format == TextFormat.Unknown || format == TextFormat.Obsolete) {
				Debug.LogError("LoadableLangText: are not supported text format " + format.ToString());
				return;
			}
			this.targetLang = targetLang;
			this.format = format;
			this.onDone = onDone;
		}

		protected override IEnumerator GetInstruction() {
			if (IsValidURL()) {
				string cachedPath;
				if (LoadFromCache(out cachedPath)) {
					yield break;
				}

				bool successfully = false;
				string content = null;
				// The format's file extension is appended, and spaces become %20 before the
				// request.
				using (UnityWebRequest www = UnityWebRequest.Get(WWWURL(identifier + LocalizationManager.FileExtension(format)))) {
					yield return www.SendWebRequest();
					if (www.error ==  null) {
						content = www.downloadHandler.text;
						if (string.IsNullOrEmpty(content) == false) {
							successfully = LocalizationText.TryParse(content, format, out result, targetLang.ToString());
						}
					}

					if (onDone != null) {
						// Called whether or not the download parsed, so result may be null with
						// successfully false.
						onDone(result, successfully, targetLang);
					}
				}

				// Only content that parsed is cached, and write errors are logged rather than
				// thrown.
				if (successfully) {
					try {
						File.WriteAllText(cachedPath, content);
					} catch (Exception err) {
						Utils.LogException(err, "LoadableLangText: Write cache error:");
					}
				}
			} else {
				if (!LoadFromResources() && onDone != null) {
					onDone(null, false, targetLang);
				}
			}
		}

		public bool LoadFromResources() {
			bool successfully = false;
			try {
				TextAsset res = Resources.Load<TextAsset>(identifier);
				// onDone fires here only on success; GetInstruction reports the failure itself.
				if (res) {
					successfully = LocalizationText.TryParse(res.text, format, out result, targetLang.ToString());
				}
			} catch (Exception err) {
				Utils.LogException(err, "LoadableLangText: could not read resources " + identifier + "\n" );
			}
			if (successfully && onDone != null) {
				onDone(result, successfully, targetLang);
			}
			return successfully;
		}

		public bool LoadFromCache(out string cachedPath) {
			bool successfully = false;
			cachedPath = GetCachePath(identifier);
			if (File.Exists(cachedPath)) {
				string content;
				try {
					content = File.ReadAllText(cachedPath);
				} catch (Exception err) {
					Utils.LogException(err, "LoadableLangText: Read cache error:");
					content = null;
				}

				if (string.IsNullOrEmpty(content) == false) {
					successfully = LocalizationText.TryParse(content, format, out result, targetLang.ToString());
				}

				if (successfully) {
					if (onDone != null) {
						onDone(result, true, targetLang);
					}
					return true;
				} else {
					try {
						File.Delete(cachedPath);
					}catch(Exception err) {
						Utils.LogException(err, "LoadableLangText: Delete cache error:");
					}
				}
			}
			return successfully;
		}

		static string WWWURL(string url) {
			return url.Replace(" ", "%20");
		}

		public static string GetCachePath(string url) {
			string cache_dir = Application.temporaryCachePath + cacheFolder;
			if (Directory.Exists(cache_dir) == false) {
				Directory.CreateDirectory(cache_dir);
			}

			// The file name plus the app version names the entry, so a new app version ignores old
			// entries; for example, url .../ru with version 1.2 gives ru1.2.t.
			return cache_dir + Path.GetFileName(url) + Application.version + ".t";
		}


		public delegate void LoadResult(LocalizationText result, bool successfully, Languages.Language lang);
	}
}
