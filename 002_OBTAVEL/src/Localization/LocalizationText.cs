/*
 * Holds localized strings as an array of key and text pairs and parses them from JSON, XML or CSV
 * content. The string indexer finds keys by linear scan and returns a caller default, or the empty
 * marker, when a key is absent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using System;

/// <summary>
/// Основной класс хранения и парсинга локализованных текстов
/// </summary>
namespace OBTAVEL.Localization {

	[Serializable]
	public class LocalizationText {
		[XmlIgnore]
		public Languages.Language loaded_lang { get; internal set; }

		public string this[string key, string defVal = ""] {
			get {
				for (int i = 0; i < data.Length; i++) {
					if (data[i].key == key) {
						return data[i].text;
					}
				}
				// An empty default counts as none: the missing key is logged and #### is returned.
				if (string.IsNullOrEmpty(defVal)) {
					Debug.LogError("LocalizationManager: Text with key '" + key + "'  does not exist .");
					return empty;
				} else {
					return defVal;
				}
			}
		}

		public const string empty = "####";

		[XmlArrayItem("String")]
		public LocalTextData[] data;

		public static bool TryParse(string content, TextFormat format, out LocalizationText result, string lang_key = "") {
			switch (format) {
				case TextFormat.JsonSingleRoot:
				case TextFormat.JsonSeveralRoot:
					result = JsonUtility.FromJson<LocalizationText>(content);
					// The JSON and XML branches report success whenever deserialization returns
					// without throwing; parse exceptions propagate to the caller.
					return true;
				case TextFormat.XmlSingleRoot:
				case TextFormat.XmlSeveralRoot:
					XmlSerializer serializer = new XmlSerializer(typeof(LocalizationText));
					using (StringReader reader = new StringReader(content)) {
						result = serializer.Deserialize(reader) as LocalizationText;
						return true;
					}
				case TextFormat.Obsolete:
					List<Dictionary<string, object>> loaded_data = CSVReader.Read(content);
					LocalTextData[] texts = new LocalTextData[loaded_data.Count];
					// The CSV path needs a Keys column and a column named by lang_key in the first
					// row; without that column it returns false with a null result.
					if (loaded_data[0].ContainsKey(lang_key)) {
						for (int i = 0; i < loaded_data.Count; i++) {
							texts[i] = new LocalTextData { key = loaded_data[i]["Keys"].ToString().Trim(), text = loaded_data[i][lang_key].ToString().Trim() };
						}
						result = new LocalizationText { data = texts };
						return true;
					}
					break;
			}
			result = null;
			return false;
		}
	}

	[Serializable]
	public class LocalTextData {
		[XmlAttribute]
		public string key;
		[XmlAttribute]
		public string text;
	}
}
