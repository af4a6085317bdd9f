// The language choice in the settings panel: the LangButton shows the current language's flag and opens the
// SlidingPanel, a drop-down from above the screen's top edge with a LangToggle a language (those the settings lack hide).
using System.Linq;
using OBTAVEL;
using UnityEngine;
using UnityEngine.UI;
using L = Languages.Language;

namespace Host
{
	public static partial class SceneBuilders
	{
		static readonly L[] flags = { L.English, L.Russian, L.Ukrainian };

		static Sprite Flag(L lang)
		{
			var sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
			sprite.name = lang.ToString();
			return sprite;
		}

		[Scene("MainMenu")]
		static void SettingsLanguage()
		{
			// Runs after MainMenuDialogs (by name), which builds the settings panel.
			var parent = Object.FindObjectOfType<SettingsPanel>().pannel;
			// The panel hides above the screen's top edge (the settings panel's centre is 160 above the screen's) and
			// slides down by its height.
			var top = Child("LangDropDown", parent, typeof(RectTransform));
			((RectTransform)top.transform).anchoredPosition = new Vector2(-300f, 320f);
			var panel = Widget("LangPanel", top.transform, Vector2.zero, typeof(ScrollRect), typeof(OBTAVEL.Linker.SlidingPanel));
			((RectTransform)panel.transform).sizeDelta = new Vector2(100f, 240f);
			var sliding = panel.GetComponent<OBTAVEL.Linker.SlidingPanel>();
			sliding.slide_direction = new Vector2(0f, -1f);
			var content = Child("Content", panel.transform, typeof(RectTransform), typeof(ToggleGroup));
			((RectTransform)content.transform).sizeDelta = new Vector2(100f, 240f);
			panel.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
			for (int i = 0; i < flags.Length; i++) {
				var toggle = Widget(flags[i].ToString(), content.transform, new Vector2(0f, 80f - 80f * i), typeof(Toggle), typeof(OBTAVEL.Linker.LangToggle));
				((RectTransform)toggle.transform).sizeDelta = new Vector2(100f, 60f);
				toggle.GetComponent<Image>().sprite = Flag(flags[i]);
				toggle.GetComponent<Toggle>().targetGraphic = toggle.GetComponent<Image>();
				toggle.GetComponent<Toggle>().group = content.GetComponent<ToggleGroup>();
				toggle.GetComponent<OBTAVEL.Linker.LangToggle>().lang = flags[i];
				toggle.SetActive(true);
			}
			var button = Widget("LangButton", parent, new Vector2(-300f, -110f), typeof(Button), typeof(OBTAVEL.Linker.LangButton));
			((RectTransform)button.transform).sizeDelta = new Vector2(100f, 60f);
			button.GetComponent<OBTAVEL.Linker.LangButton>().lang_array = flags.Select(Flag).ToArray();
			button.GetComponent<Button>().onClick.AddListener(sliding.ShowMenu);
			panel.SetActive(true);
			button.SetActive(true);
		}
	}
}
