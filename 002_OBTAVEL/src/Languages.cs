/*
 * The languages the game knows (named as UnityEngine.SystemLanguage names them) and the player's
 * choice among them. The choice is kept in PlayerPrefs; without one the device language is used.
 */
using System;
using OBTAVEL;
using UnityEngine;

public static class Languages
{
	public enum Language
	{
		None = 0,
		none = None,
		Default = None,
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional
	}

	const string pref_key = "Languages:Language";

	// The saved choice, else the device language; only_available keeps it to the project's languages.
	public static Language DetectLanguage(bool only_available = false)
	{
		Language lang = Parse(PlayerPrefs.GetString(pref_key, string.Empty));
		if (lang == Language.None)
			lang = Parse(Application.systemLanguage.ToString());
		if (only_available && !IsAvailable(lang)) {
			lang = GetOverrideLanguage(lang);
			if (!IsAvailable(lang))
				lang = GetMainLanguage();
		}
		return lang;
	}

	// The language to use instead of one the project lacks.
	public static Language GetOverrideLanguage(Language lang)
	{
		if ((lang == Language.Ukrainian || lang == Language.Belarusian) && !IsAvailable(lang) && IsAvailable(Language.Russian))
			return Language.Russian;
		return lang;
	}

	public static Language GetMainLanguage()
	{
		var available = OBTAVELSettings.settings.available_languages;
		return available != null && available.Length > 0 ? available[0] : Language.English;
	}

	public static bool IsAvailable(Language lang)
	{
		var available = OBTAVELSettings.settings.available_languages;
		return lang != Language.None && available != null && Array.IndexOf(available, lang) >= 0;
	}

	public static Language GetLanguage()
	{
		return LocalizationManager.GetLanguage();
	}

	public static void SetLanguage(Language lang)
	{
		SaveSetting(lang);
		if (LocalizationManager.storage != null)
			LocalizationManager.SetLanguage(lang);
	}

	public static void SaveSetting(Language lang)
	{
		PlayerPrefs.SetString(pref_key, lang.ToString());
		NextFrameCall.SavePrefs();
	}

	static Language Parse(string name)
	{
		Language lang;
		return Enum.TryParse(name, true, out lang) && Enum.IsDefined(typeof(Language), lang) ? lang : Language.None;
	}
}
