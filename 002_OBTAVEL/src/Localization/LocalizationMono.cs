/*
 * LangButton shows the current language's icon on its own Image. It links each sprite in
 * lang_array to a language by the sprite's name and keeps that icon in step with
 * LocalizationManager.OnLanguageLoaded while enabled. Its context-menu action rebuilds one toggle
 * per recognised language and gives each toggle its icon, its language and the parent's
 * ToggleGroup. LangToggle switches the game's language when the user turns it on, and deactivates
 * itself when its language is not available.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace OBTAVEL.Localization
{
	[RequireComponent(typeof(Image))]
	public abstract class LangButton : MonoBehaviour
	{
		public Sprite[] lang_array;

		/// <summary>
		/// Maps a language to an index in lang_array. It is built in Awake, or on demand by
		/// SpawnToggles when Awake has not run.
		/// </summary>
		private Dictionary<Languages.Language, int> lang_icons;
		private Image img;

		public Transform toggles_parrent;
		public GameObject toggle_prefab;

		[ContextMenu("SpawnAllToggles")]
		void SpawnToggles()
		{
			if (toggles_parrent != null && toggle_prefab != null) {
				if (lang_icons == null)
					ParseIcons();

				// Children are removed from last to first, so the indices stay valid when
				// DestroyImmediate removes them at once.
				for (int i = toggles_parrent.childCount - 1; i >= 0; i--) {
					if (Application.isEditor) {
						DestroyImmediate(toggles_parrent.GetChild(i).gameObject);
					}
					else {
						Destroy(toggles_parrent.GetChild(i).gameObject);
					}
				}

				var toggleGroup = toggles_parrent.GetComponent<ToggleGroup>();

				foreach (var lang_icon in lang_icons) {
					var clone = Instantiate(toggle_prefab);
					clone.name = lang_icon.Key.ToString();
					clone.transform.SetParent(toggles_parrent);
					clone.transform.localScale = Vector3.one;

					var toggle = clone.GetComponent<Toggle>();
					if (toggle != null) {
						var im = toggle.targetGraphic as Image;
						if (im != null) {
							im.sprite = GetLangSprite(lang_icon.Key);
						}
						var lang_toggle = clone.GetComponent<LangToggle>();
						if (lang_toggle != null)
							lang_toggle.lang = lang_icon.Key;
						if (toggleGroup != null)
							toggle.group = toggleGroup;
					}
				}
			}
		}

		protected void Awake()
		{
			img = GetComponent<Image>();
			ParseIcons();
		}

		void ParseIcons()
		{
			lang_icons = new Dictionary<Languages.Language, int>( lang_array.Length ); 
			for (int i = 0; i < lang_array.Length; i++) {
				if (lang_array[i]) {
					// A sprite's name must match a Languages.Language name. Other names come back
					// as None and are logged and skipped; with duplicate names, the later index
					// wins.
					var lang = Utils.ToEnum<Languages.Language>(lang_array[i].name, Languages.Language.None);
					if (lang == Languages.Language.None) {
						Debug.Log("LangButton: Key are not language " + lang_array[i].name);
					}
					else {
						lang_icons[lang] = i;
					}
				}
			}
		}

		protected void OnEnable()
		{
			var lang = Languages.GetLanguage();
			SetSprite(lang);
			LocalizationManager.OnLanguageLoaded += SetSprite;
		}

		protected void OnDisable()
		{
			LocalizationManager.OnLanguageLoaded -= SetSprite;
		}

		void SetSprite(Languages.Language lang)
		{
			// Languages with no icon leave the current sprite unchanged.
			if (lang_icons.ContainsKey(lang)) {
				img.sprite = GetLangSprite(lang);
			}
		}

		public Sprite GetLangSprite(Languages.Language lang)
		{
			Sprite s = null;
			if (lang_icons.ContainsKey(lang)) {
				s = lang_array[lang_icons[lang]];
			}
			if (s == null)
				Debug.Log("No language icon for " + lang);

			return s;
		}

		public Image GetButtonImage()
		{
			return img;
		}
	}


	public abstract class LangToggle : ToggleButton
	{
		public Languages.Language lang;
		private bool initialized;

		protected override void OnValueChanged(bool param)
		{
			// The initialized flag is set only at the end of Start, so Start's own SetToggle(true)
			// does not call SetLanguage again.
			if (initialized && param) {
				Languages.SetLanguage(lang);
			}
		}

		protected void Awake()
		{
			// The toggle deactivates itself before base.Awake when its language is not available.
			if (!Languages.IsAvailable(lang)) {
				gameObject.SetActive(false);
				return;
			}
			base.Awake();
		}

		protected void Start()
		{
			if (Languages.GetLanguage() == lang) {
				SetToggle(true);
			}
			initialized = true;
		}
	}
}
