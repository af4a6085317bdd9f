/*
 * Keeps the loaded localized text and the sound storage as static state and answers string and
 * sound lookups from them. Initialize must run first: it stores the LocalizationStorage and starts
 * its language load, and SetLanguage and AddSound use that storage without a null check. Text
 * loads separately through InitLanguageText. That method starts a LoadableLangText whose callback,
 * ResultLoadTextHandler, swaps in the new text or falls back to the main language. Until a text
 * has loaded, lookups return the caller's default or "####".
 */
using System;
using OBTAVEL.Localization;
using UnityEngine;

namespace OBTAVEL
{
    public static class LocalizationManager
    {
        internal const string log_prefix = "LocalizationManager: ";
        public static LocalizationText localization_text { get; private set; } = null;
        public static LocalizationStorage storage { get; private set; } = null;
        /// <summary>
        /// Текущий язык строк. Может не совпадать с Languages.GetLanguage() в моменты загрузки.
        /// </summary>
        public static Languages.Language loaded_text_lang
        {
            get
            {
                // Reports None until a text load has succeeded at least once.
                if (localization_text != null)
                {
                    return localization_text.loaded_lang;
                }
                return Languages.Language.None;
            }
        }

        /// <summary>
        /// Сообщает по завершении загрузки языка.
        /// Сразу при регистрации, если уже завершено.
        /// </summary>
        public static event Action<Languages.Language> OnLanguageLoaded
        {
            // Subscribers are kept by the static event on LocalizationStorage, so subscribing does
            // not depend on Initialize having run.
            add
            {
                LocalizationStorage.OnLanguageLoaded += value;
            }
            remove
            {
                LocalizationStorage.OnLanguageLoaded -= value;
            }
        }

        /// <summary>
        /// Обязательное действие для любого использования LocalizationManager.
        /// Производит инициализацию хранилища локализации, вызывает стандартную загрузку языка.
        /// </summary>
        public static void Initialize(LocalizationStorage storage_handler, Languages.Language target = Languages.Language.None)
        {
            storage = storage_handler;
            // None lets the storage choose the language itself through its parameterless
            // InitLanguage.
            if (target == Languages.Language.None)
            {
                storage.InitLanguage();
            }
            else
            {
                storage.InitLanguage(target);
            }
        }
        /// <summary>
        /// Смена языка. Запускается автоматически после установления нового значения в настройках.
        /// </summary>
        public static void SetLanguage(Languages.Language lang)
        {
            storage.InitLanguage(lang);
        }
        /// <summary>
        /// Возвращает язык, подразумевающийся в загруженном тексте.
        /// Если storage не определён, точного результата с гарантией нет.
        /// </summary>
        /// <returns></returns>
        public static Languages.Language GetLanguage()
        {
            if (storage == null)
            {
                // Without a storage the language is detected again on each call instead of being
                // read from loaded data.
                return Languages.DetectLanguage(false);
            }
            return storage.GetLoadedLang();
        }
        /// <summary>
        /// Загрузка текстовика для переданного языка. Локализованы ресурсы!
        /// </summary>
        public static void InitLanguageText(Languages.Language lang)
        {
            // When no text format is chosen, no localized text is ever loaded, and GetString(key)
            // logs an error instead.
            if(OBTAVELSettings.settings.locale_text_format is TextFormat.None)
            {
                return;
            }
            // A repeat request for the language already loaded is skipped; a first or different
            // language starts a new load.
            if(localization_text is not null && localization_text.loaded_lang == lang)
            {
                return;
            }
            new LoadableLangText(OBTAVELSettings.settings.localized_text_path, OBTAVELSettings.settings.locale_text_format, ResultLoadTextHandler, lang).LoadOnZeroScene();
        }
        static void ResultLoadTextHandler(LocalizationText result, bool successfully, Languages.Language lang)
        {
            if (successfully)
            {
                // On failure the previous text, if any, stays in place.
                localization_text = result;
                localization_text.loaded_lang = lang;
            }
            else
            {
                Languages.Language main_language = Languages.GetMainLanguage();
                // Falls back once to the main language. When the main language itself fails no
                // further retry follows, so this cannot loop; only the warning is logged.
                if(lang != main_language)
                {//откат
                    InitLanguageText(main_language);
                }
                UnityEngine.Debug.LogWarning($"{log_prefix}Text file for {lang} not found !");
            }
        }
        /// <summary>
        /// Возвращает строчку по ключу с учётом локализации. В случае если текст не найден подставляет указанное значение по умолчанию.
        /// </summary>
        public static string GetString(string key, string defValue)
        {
            if(localization_text == null)
            {
                return defValue;
            }
            // The indexer takes the value to return when the key is missing.
            return localization_text[key, defValue];
        }
        /// <summary>
        /// Возвращает строчку по ключу с учётом локализации. В случае если текст не найден вставляет ####.
        /// </summary>
        public static string GetString(string key)
        {
            if (localization_text == null)
            {
                if (OBTAVELSettings.settings.locale_text_format is TextFormat.None)
                    UnityEngine.Debug.LogError($"{log_prefix}Localization Text format is not selected! You can select format in Window/OBTAVELSettings/Resource. Impossible to get a string [{key}].");
                else
                    UnityEngine.Debug.LogError($"{log_prefix}Impossible to get a string [{key}]. LocalizationText is empty now!");
                // A visible marker that text was requested before any text loaded; once text is
                // loaded, a missing key gives an empty string instead.
                return "####";
            }
            return localization_text[key, ""];
        }
        public static string FileExtension(this TextFormat format)
        {
            switch (format)
            {
                case TextFormat.JsonSingleRoot:
                case TextFormat.JsonSeveralRoot:
                    return ".json";
                case TextFormat.XmlSingleRoot:
                case TextFormat.XmlSeveralRoot:
                    return ".xml";
            }
            // None and any format not listed give an empty extension.
            return string.Empty;
        }
        /// <summary>
        /// Регистрирует как локализованную или нелокализованную.
        /// </summary>
        public static void AddSound(AudioClip clip, bool multilanguage)
        {
            // The flag picks which storage collection receives the clip; storage must already be
            // initialized.
            storage.AddSound(clip, multilanguage ? storage.language_sounds : storage.nonlanguage_sounds);
        }
        /// <summary>
        /// Обращается к хранилищу за звуком с учётом локализации. Звуки текущего языка имеют приоритет.
        /// </summary>
        public static AudioClip GetSound(string name)
        {
            if(storage == null)
            {
                Debug.LogError($"{log_prefix}storage is not initialized!");
                return null;
            }
            // Language-specific clips are checked first, so a localized clip shadows a
            // non-language clip with the same name.
            if (storage.TryGetSoundLang(name, out AudioClip res))
            {
                return res;
            }
            if (storage.TryGetSoundNonLang(name, out res))
            {
                return res;
            }

            Debug.LogError($"{log_prefix}Sound [{name}] not found!");
            return null;
        }
        [Obsolete("Use AddSound instead", true)]
        public static void LoadSoundByName(string name, bool multilanguage, string folder, string path = "Sounds/")
        { }
    }
}
