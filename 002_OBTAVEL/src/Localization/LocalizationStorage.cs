/*
 * Base for localization stores, holding language-specific and language-neutral sound clips keyed
 * by lowercase name and tracking which language is loaded. Subclasses fill the maps and call
 * SetReadyLanguage. That method records the language, initializes its text through
 * LocalizationManager, saves the setting and raises OnLanguageLoaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.Localization {
	public abstract class LocalizationStorage {
		protected const string log_prefix = "LocalizationManager: ";

		protected Languages.Language loaded_lang = Languages.Language.None;

		public abstract void InitLanguage();

		public abstract void InitLanguage(Languages.Language required_lang);

		internal static event Action<Languages.Language> OnLanguageLoaded;

		/// <summary>
		/// Before any language is loaded, falls back to Languages.DetectLanguage(false).
		/// </summary>
		public virtual Languages.Language GetLoadedLang() {
			if (loaded_lang == Languages.Language.None) {
				return Languages.DetectLanguage(false);
			}

			return loaded_lang;
		}

		public virtual bool IsLanguageReady() {
			return loaded_lang != Languages.Language.None;
		}

		protected void SetReadyLanguage(Languages.Language lang) {
			loaded_lang = lang;
			LocalizationManager.InitLanguageText(lang);
			Languages.SaveSetting(lang);

			if (OnLanguageLoaded != null) {
				OnLanguageLoaded(lang);
			}
		}

		protected internal void AddSound(AudioClip clip, Dictionary<string, AudioClip> list) {
			try {
				// Keys are lowercased, so Click and click collide; the duplicate is logged and the
				// first clip is kept.
				list.Add(clip.name.ToLower(), clip);
			} catch (ArgumentException err) {
				Utils.LogException(err, "LocalizationManager: Can't add sound [" + clip.name + "]");
			}
		}

		public virtual bool TryGetSoundLang(string name, out AudioClip result) {
			// Lookups lowercase the name to match the keys stored by AddSound.
			name = name.ToLower();
			return language_sounds.TryGetValue(name, out result);
		}

		public virtual bool TryGetSoundNonLang(string name, out AudioClip result) {
			name = name.ToLower();
			return nonlanguage_sounds.TryGetValue(name, out result);
		}

		protected internal Dictionary<string, AudioClip> language_sounds = new Dictionary<string, AudioClip>();
		protected internal Dictionary<string, AudioClip> nonlanguage_sounds = new Dictionary<string, AudioClip>();
	}

}
