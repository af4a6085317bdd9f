// The main menu: the hippo narrator, the play button to the map, the mode buttons and the sound and vibration toggles.
// Other parts of the menu are added by their own [Scene("MainMenu")] methods, finding "Canvas" by name.
using System;
using OBTAVEL;
using OBTAVEL.Audio;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class SceneBuilders
	{
		// A tappable UI element: a sized, raycast-target Image under the parent, at a place from the centre, built
		// inactive so that fields can be set before its Awake; call SetActive(true) when done.
		public static GameObject Widget(string name, Transform parent, Vector2 position, params Type[] components)
		{
			var go = new GameObject(name, typeof(RectTransform), typeof(Image));
			go.SetActive(false);
			go.transform.SetParent(parent, false);
			var rect = (RectTransform)go.transform;
			rect.sizeDelta = new Vector2(160f, 80f);
			rect.anchoredPosition = position;
			foreach (var type in components)
				go.AddComponent(type);
			return go;
		}

		[Scene("MainMenu")]
		static void MainMenu()
		{
			Camera2D();
			new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
			var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)).transform;
			var hippo = Person<PersonBase>("Hippo", new Vector3(-4f, -2f), PersonType.Hippo);
			var menu = new GameObject("MainMenuController").AddComponent<MainMenuController>();
			Set(menu, "_hippoTalker", hippo.GetComponent<PersonSpineTalker>());
			Set(menu, "_delayPhraseTime", 1f);
			Set(menu, "_repeatPhraseTime", 8f);
			Widget("Play", canvas, Vector2.zero, typeof(Button), typeof(ButtonClickSound), typeof(GoToSceneButton))
				.GetComponent<GoToSceneButton>().target = Scenes.Map;
			foreach (InteractibleMode mode in Enum.GetValues(typeof(InteractibleMode)))
				Set(Widget(mode.ToString(), canvas, new Vector2(mode == InteractibleMode.Easy ? -100f : 100f, -150f),
					typeof(Button), typeof(ButtonClickSound), typeof(ModeButton)).GetComponent<ModeButton>(), "_interactibleMode", mode);
			foreach (AudioToggle.Toggles toggle in new[] { AudioToggle.Toggles.Sounds, AudioToggle.Toggles.Vibro })
				Widget(toggle.ToString(), canvas, new Vector2(toggle == AudioToggle.Toggles.Sounds ? 500f : 320f, 300f),
					typeof(Toggle), typeof(ButtonClickSound), typeof(AudioToggle)).GetComponent<AudioToggle>().ToggleType = toggle;
			foreach (Transform child in canvas)
				child.gameObject.SetActive(true);
		}
	}
}
