/*
 * Localization storage that loads sound clips from Resources. Language-neutral clips load once in
 * the constructor. The clips for one language folder load each time a language is initialized,
 * which then marks that language ready.
 */
using UnityEngine;

namespace OBTAVEL.Localization {
	public class LocalizationResources : LocalizationStorage {
		const string multilanguage_path = "Sounds/MultiLanguage/";
		const string nonlanguage_path = "Sounds/NonLanguage/";

		public LocalizationResources() {
			AudioClip[] sound_nonlanguage = Resources.LoadAll<AudioClip>(nonlanguage_path);
			for (int i = 0; i < sound_nonlanguage.Length; i++) {
				AddSound(sound_nonlanguage[i], nonlanguage_sounds);
			}
		}

		public override void InitLanguage() {
			InitLanguageSounds(Languages.DetectLanguage(true));
		}

		public override void InitLanguage(Languages.Language required_lang) {
			// Skips reloading when that language is already loaded; unavailable languages log an
			// error and keep the current clip set.
			if (loaded_lang == required_lang)
				return;
			if (Languages.IsAvailable(required_lang) == false) {
				Debug.LogError("LocalizationManager: Language are not available for project " + required_lang.ToString());
				return;
			}

			InitLanguageSounds(required_lang);
		}

		void InitLanguageSounds(Languages.Language required_lang) {
			// Old language clips are dropped first, so only the new folder's clips remain; the
			// folder is Sounds/MultiLanguage/ plus the language name.
			language_sounds.Clear();
			AudioClip[] sound_language = Resources.LoadAll<AudioClip>(multilanguage_path + required_lang.ToString() + "/");
			if (Debug.isDebugBuild) {
				Debug.Log("LocalizationManager: Initialization localization resources for " + required_lang.ToString());
			}
			for (int i = 0; i < sound_language.Length; i++) {
				AddSound(sound_language[i], language_sounds);
			}
			SetReadyLanguage(required_lang);
		}
	}
}
