using OBTAVEL.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace OBTAVEL.AssetBundles
{
    public class LocalizationBundles : LocalizationStorage
    {
        /// <summary>
        /// The language being loaded or last requested. loaded_lang is the one actually buffered;
        /// none means no target yet.
        /// </summary>
        private Languages.Language target_lang;

        /// <summary>
        /// Calls from main thread
        /// </summary>
        public event System.Action<Languages.Language> OnTargetChanged;

        /// <summary>
        /// Stores bundle-backed localization audio. Construction asks for the main manifest. The
        /// manifest callback starts the non-localized bundle, may narrow the available languages to
        /// those found in the manifest, and then selects the detected or overridden language.
        /// InitLanguage(Language) keeps the target language separate from the loaded one, raises
        /// OnTargetChanged and starts the localized bundle load, falling back to the main language
        /// when the target cannot be loaded. A nested helper fills the sound dictionaries from each
        /// bundle's AudioClips and then marks the language ready.
        /// </summary>
        public LocalizationBundles()
        {
            MainManifest.GetManifest(InitMainManifest);
        }


        /// <summary>
        /// Return current preffered Language
        /// </summary>
        public override Languages.Language GetLoadedLang()
        {
            // Until a target exists, the detected device language is reported.
            if (target_lang == Languages.Language.none)
                return Languages.DetectLanguage();
            else
                return target_lang;
        }

        /// <summary>
        /// Is localization ready.
        /// </summary>
        public override bool IsLanguageReady()
        {
            // After a target switch this stays false until the new bundle's clips are buffered.
            return target_lang == loaded_lang && base.IsLanguageReady();
        }

        /// <summary>
        /// Intentionally does nothing, because loading begins from the manifest callback and from
        /// InitLanguage(Language).
        /// </summary>
        public override void InitLanguage()
        {
            //don't load manifest if change language.
        }

        void InitMainManifest(AssetBundleManifest manifest)
        {
            // OnEachLoad keeps this handler for every load of the non-localized bundle, not only
            // the next one.
            BundlesManager.GetBundle(BundlesManager.nonLocalizedBundle).OnEachLoad(InitNonLanguage).LoadOnZeroScene();

            // Manifest languages replace the settings list only when the manifest exists and every
            // bit of CheckLanguages is set in the configured mode.
            if (manifest && BundlesManager.settings.manifest_state.HasState(ManifestLogic.CheckLanguages))
            {
                var availables = GetAvailableInManifes(manifest);
                if (availables != null)
                    OBTAVELSettings.settings.available_languages = availables;
            }

            Languages.Language required_lang = Languages.DetectLanguage(false);
            required_lang = Languages.GetOverrideLanguage(required_lang);

            InitLanguage(required_lang);
        }

        public override void InitLanguage(Languages.Language required_lang)
        {
            // Asking again for the current target does nothing, so repeated requests do not
            // restart a running load.
            if (target_lang == required_lang)
                return;

            // Any in-flight localized load for the previous target is aborted before switching.
            if (target_lang != Languages.Language.none)
                BundlesManager.GetBundle(BundlesManager.localizedBundle).AbortLoad();

            Languages.Language main_language = Languages.GetMainLanguage();

            // Availability is checked only with a loaded manifest. Example: with nothing loaded,
            // French unavailable and main English, the request becomes English. If English itself
            // was the unavailable request, loading is skipped. If a language is already loaded,
            // the target reverts to it.
            if (MainManifest.GetState() == MainManifest.State.Loaded && !Languages.IsAvailable(required_lang))
            {
                if (loaded_lang == Languages.Language.none)
                {
                    if (required_lang == main_language)
                    {
                        Debug.LogError("LocalizationManager: Initialization language are skipped because " + main_language + " and " + required_lang + " bundles not found.");
                        return;
                    }
                    else
                        required_lang = main_language;
                }
                else
                {
                    target_lang = loaded_lang;
                    if (OnTargetChanged != null)
                        OnTargetChanged(target_lang);
                    return;
                }
            }

            target_lang = required_lang;
            if (OnTargetChanged != null)
                OnTargetChanged(target_lang);

            if (loaded_lang != required_lang)
            {
                // Retry and update dialogs are enabled only when the manifest loaded or the target
                // is the main language, so a failed optional language returns null and can fall
                // back.
                bool allow_update_app = MainManifest.GetState() == MainManifest.State.Loaded || target_lang == main_language;
                BundlesManager.GetBundle(BundlesManager.localizedBundle)
                    .SetTargetLang(target_lang)
                    .OnNextLoad(InitLanguage)
                    .AllowRestartAfterError(allow_update_app)
                    .AllowUpdateApp(allow_update_app)
                    .LoadOnZeroScene();
            }
        }

        public void InitLanguage(AssetBundle loaded_bundle)
        {
            if (!loaded_bundle)
            {
                if (Debug.isDebugBuild)
                    Debug.LogWarning("LocalizationManager: InitLanguage failure - AssetBundle is null!");

                Languages.Language main_language = Languages.GetMainLanguage();
                // One-step fallback: the target is cleared so the same-target check does not block
                // the request. If the main language also fails, target equals main and the chain
                // stops.
                if (loaded_lang == Languages.Language.none && target_lang != main_language && !Application.isEditor)
                {
                    target_lang = Languages.Language.none;
                    InitLanguage(main_language);
                }
                return;
            }
            // The helper does all its work in its constructor.
            new LoadAudioAsync(true, this, loaded_bundle);
        }

        /// <summary>
        /// Unload(true) also destroys objects loaded from the bundle. Both languages are reset so
        /// the next InitLanguage loads again.
        /// </summary>
        public void LanguageBundleFreeMemory()
        {
            language_sounds.Clear();
            BundlesManager.GetBundle(BundlesManager.localizedBundle).Unload(true);
            loaded_lang = Languages.Language.none;
            target_lang = Languages.Language.none;
        }

        public void InitNonLanguage(AssetBundle loaded_bundle)
        {
            if (!loaded_bundle)
            {
                Debug.LogError("LocalizationManager: InitNonLanguage failure - AssetBundle is null!");
                return;
            }
            new LoadAudioAsync(false, this, loaded_bundle);
        }

        [Obsolete("Deprecated! Use BundlesManager.GetBundle(0).path.Path(language) instead")]
        public static string GetLangBundlePath(Languages.Language language)
        {
            if (language == Languages.Language.none)
                return string.Empty;
            return BundlesManager.GetBundle(BundlesManager.localizedBundle).path.Path(language);
        }

        /// <summary>
        /// Return languages detected in Manifest with loaded tag.
        /// If return null then Manifest not found.
        /// </summary>
        public static Languages.Language[] GetAvailableInManifes(AssetBundleManifest manifest)
        {
            if (manifest)
            {
                string[] bundles = manifest.GetAllAssetBundles();
                // Each bundle name loses this many trailing characters before parsing.
                int loc_postfix_size = BundlesManager.GetBundle(BundlesManager.localizedBundle).path.postfix.Length;

                // The result starts from the locally stored languages, and duplicates are skipped
                // below.
                List<Languages.Language> current_langs = new List<Languages.Language>(OBTAVELSettings.settings.localized_local_storage);

                for (int i = 0; i < bundles.Length; i++)
                {
                    try
                    {
                        // Case-insensitive enum parse. Example: with postfix ".locale" (7 chars),
                        // "abc.locale" becomes "abc". Names that do not parse, or that are shorter
                        // than the postfix, throw and are skipped by the empty catch.
                        Languages.Language rezult = (Languages.Language)System.Enum.Parse(typeof(Languages.Language), bundles[i].Remove(bundles[i].Length - loc_postfix_size), true);
                        if (!current_langs.Contains(rezult))
                            current_langs.Add(rezult);
                    }
                    catch
                    { }
                }
                return current_langs.ToArray();
            }
            else
            {
                if (Debug.isDebugBuild && Application.isPlaying)
                    Debug.LogWarning("LocalizationManager: Main Asset Bundle Manifest are not found and added available languages skipped.\n" +
                    "Asset Bundle with main Manifest must be placed: " + LoadManifestBundle.GetMainManifestURL());
            }

            // Null is returned only when no manifest was given.
            return null;
        }

        /// <summary>
        /// LoadAllAssetsAsync loads AudioClips in different way for Editor and Build Platform.
        /// For editor need async +3 times of delay, for Build then need Load Instant than load slowly.
        /// </summary>
        private class LoadAudioAsync
        {
            public bool localized;
            public LocalizationBundles handler;

            public LoadAudioAsync(bool localized, LocalizationBundles handler, AssetBundle bundle)
            {
                this.localized = localized;
                this.handler = handler;

                // Synchronous loading is used only in the editor, outside build index 0, and for
                // the non-localized bundle or the first localized load. Every other case uses an
                // asynchronous request finished in OnComplete.
                if (Application.isEditor && (!localized || handler.loaded_lang == Languages.Language.none) && SceneManager.GetActiveScene().buildIndex != 0)
                {
                    BufferClips(bundle.LoadAllAssets<AudioClip>());
                }
                else
                     bundle.LoadAllAssetsAsync<AudioClip>().OnComplete(OnComplete).LoadForNextScene();
            }

            private void OnComplete(AsyncOperation operation)
            {
                BufferClips(((AssetBundleRequest)operation).allAssets);
            }

            private void BufferClips(UnityEngine.Object[] res)
            {
                // An empty result is only logged, and the localized case still marks the language
                // ready below.
                if (res == null || res.Length == 0)
                {
                    Debug.LogError("LocalizationManager: " + (localized ? "Localized" : "Non-Localized") + " AssetBundle have no AudioClips");
                }
                else
                {
                    // The target dictionary is cleared first, so clips from a previous language do
                    // not remain.
                    var target_dic = localized ? handler.language_sounds : handler.nonlanguage_sounds;
                    target_dic.Clear();

                    for (int i = 0; i < res.Length; i++)
                        handler.AddSound((AudioClip)res[i], target_dic);
                }
                // Readiness is recorded for the current target, even if the target changed while
                // these clips were loading.
                if (localized)
                    handler.SetReadyLanguage(handler.target_lang);
            }
        }
    }
}
