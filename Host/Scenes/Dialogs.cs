// The framework's dialogs and overlays as the game loads them: the WarningPanel and ServiceMessage prefabs, the main
// menu's settings panel (quality menu), quit dialog, update button and publisher link, and the pause button and panel
// of every game scene.
using System;
using System.Linq;
using OBTAVEL;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class SceneBuilders
	{
		// A UI element of the given size at a point of its parent (canvas units from the parent's centre).
		internal static GameObject UI(string name, Transform parent, float x, float y, float w, float h, params Type[] components)
		{
			// RectTransform goes ahead of the caller's types, so every element gets one even when
			// no types are passed, and the cast on the next line depends on it.
			var go = Child(name, parent, components.Prepend(typeof(RectTransform)).ToArray());
			var rt = (RectTransform)go.transform;
			// With the default centred anchors, sizeDelta is the element's full size and
			// anchoredPosition is its offset from the parent's centre. For example, UIButton's
			// 160×80 at (560, 300) sits 560 units right of centre and 300 units up.
			rt.sizeDelta = new Vector2(w, h);
			rt.anchoredPosition = new Vector2(x, y);
			return go;
		}

		// A UI element that covers its parent.
		static GameObject Cover(string name, Transform parent, params Type[] components)
		{
			// Starts as a zero-sized element, then stretches its anchors to the parent's corners.
			// With anchors at (0,0) and (1,1), a zero sizeDelta and a zero position make it
			// exactly the parent's rectangle, whatever the parent's size.
			var rt = (RectTransform)UI(name, parent, 0, 0, 0, 0, components).transform;
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			rt.anchoredPosition = rt.sizeDelta = Vector2.zero;
			return rt.gameObject;
		}

		static Text Label(string name, Transform parent, float x, float y, string text)
		{
			// Labels are always 500×50. The text may be null when a component fills it in at run
			// time, as in the WarningPanel and ServiceMessage prefabs.
			var label = UI(name, parent, x, y, 500, 50, typeof(Text)).GetComponent<Text>();
			label.text = text;
			// The label takes no raycasts, so a click on a button's text passes through to the
			// element beneath it, such as the button's Image.
			label.raycastTarget = false;
			return label;
		}

		static Button UIButton(string name, Transform parent, float x, float y, string text, params Type[] components)
		{
			// The 160×80 element carries Image and Button first, then any extra behaviour types
			// such as PauseToggleButton or OpenURL. Its caption is a centred child label.
			var go = UI(name, parent, x, y, 160, 80, new[] { typeof(Image), typeof(Button) }.Concat(components).ToArray());
			Label("Text", go.transform, 0, 0, text);
			return go.GetComponent<Button>();
		}

		// The scene's canvas ("Canvas", or a new screen overlay one) and an event system.
		static Transform SceneCanvas(string name = "Canvas", int order = 0)
		{
			// UI input needs an EventSystem in the scene, so one is added only when none exists. A
			// second one would not be created even if several builders call this.
			if (UnityEngine.Object.FindObjectOfType<EventSystem>() == null)
				new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
			var canvas = GameObject.Find(name);
			// An active object with this name is reused as it stands, so the sort order applies
			// only to a canvas made here. Among overlay canvases, a higher order draws on top.
			if (canvas == null) {
				canvas = new GameObject(name, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
				canvas.GetComponent<Canvas>().sortingOrder = order;
			}
			return canvas.transform;
		}

		// A dialogue: a blocker over the whole canvas that closes it, and its panel.
		static T Dialogue<T>(string name, Transform canvas, float y, float w, float h) where T : DialoguePanel
		{
			// The blocker is created before the panel, and later siblings draw above earlier ones.
			// The panel therefore sits over the full-canvas blocker, while clicks outside the
			// panel land on the blocker.
			var root = Cover(name, canvas);
			var dialogue = root.AddComponent<T>();
			dialogue.blocker = Cover("Blocker", root.transform, typeof(Image), typeof(OBTAVEL.Linker.CanvasBlocker), typeof(OBTAVEL.Linker.PointerClickHandler));
			dialogue.pannel = (RectTransform)UI("Panel", root.transform, 0, y, w, h, typeof(Image)).transform;
			return dialogue;
		}

		[Prefab("WarningPanel")]
		static GameObject WarningPanelPrefab()
		{
			// The prefab root has no parent, so its stretch anchors take effect only once it is
			// placed under a canvas.
			var root = Cover("WarningPanel", null, typeof(Image), typeof(OBTAVEL.Linker.WarningPanel));
			var warning = root.GetComponent<OBTAVEL.Linker.WarningPanel>();
			var panel = UI("Panel", root.transform, 0, 0, 600, 360).transform;
			Set(warning, "panel", panel);
			Set(warning, "tigle_text", Label("Title", panel, 0, 140, null));
			Set(warning, "warning_text", Label("Message", panel, 0, 60, null));
			var toggle = UI("Toggle", panel, 0, -30, 300, 50, typeof(Image), typeof(Toggle));
			Set(warning, "toggle", toggle.GetComponent<Toggle>());
			Set(warning, "toggle_text", Label("Label", toggle.transform, 0, 0, null));
			Set(warning, "image", UI("Image", panel, 0, 0, 200, 200, typeof(Image)).GetComponent<Image>());
			Set(warning, "accept_button", UIButton("Accept", panel, -120, -130, "OK"));
			Set(warning, "cancel_button", UIButton("Cancel", panel, 120, -130, "Cancel"));
			// Every direct child of the panel starts hidden: title, message, toggle, image and
			// both buttons. The toggle's label stays active but is hidden along with the toggle.
			foreach (Transform part in panel)
				part.gameObject.SetActive(false);
			return root;
		}

		[Prefab("ServiceMessage")]
		static GameObject ServiceMessagePrefab()
		{
			// A single 800×60 strip whose only child is the message label.
			var root = UI("ServiceMessage", null, 0, 0, 800, 60, typeof(OBTAVEL.Linker.ServiceMessage));
			Set(root.GetComponent<OBTAVEL.Linker.ServiceMessage>(), "message", Label("Text", root.transform, 0, 0, null));
			return root;
		}

		[Scene("MainMenu")]
		static void MainMenuDialogs()
		{
			var canvas = SceneCanvas();
			// The quit menu sits on its own object outside the canvas, because it has no visual
			// part here.
			new GameObject("QuitMenu", typeof(QuitMenu));
			var open = UIButton("SettingsButton", canvas, 140, 300, "Settings");
			// The update element has an Image and UpdateAppButton but no Button. It sits at the
			// lower right, and the publisher link sits at the lower left.
			var update = UI("UpdateApp", canvas, 540, -280, 160, 80, typeof(Image), typeof(UpdateAppButton));
			Label("Text", update.transform, 0, 0, "Update");
			var link = UI("MoreGames", canvas, -540, -280, 160, 80, typeof(ExternalLinkComponent)).GetComponent<ExternalLinkComponent>();
			var more = UIButton("Button", link.transform, 0, 0, "More games", typeof(OpenURL)).gameObject;
			// The "More games" button starts active. After that, the link component's show and
			// hide events switch it on and off.
			link.OnExternalLinkShow.AddListener(() => more.SetActive(true));
			link.OnExternalLinkHide.AddListener(() => more.SetActive(false));

			// The settings panel is 700×300, placed 160 units above centre. The Settings button's
			// click opens it.
			var settings = Dialogue<SettingsPanel>("Settings", canvas, 160, 700, 300);
			settings.contains_external_links = true;
			open.onClick.AddListener(settings.OpenSettingsPannel);
			var quality = UI("Quality", settings.pannel, 0, 0, 600, 160).AddComponent<QualitySettingsMenu>();
			quality.levelName = Label("Level", quality.transform, 0, 50, null);
			// The fill element covers a 300×30 bar below the level label.
			quality.fillProgress = (RectTransform)Cover("Fill", UI("Bar", quality.transform, 0, -30, 300, 30).transform, typeof(Image)).transform;
			// The quality down and up controls are 80×80 and sit 220 units to each side of the
			// bar. They use PointerClickHandler rather than Button.
			quality.decreaseLevel = UI("QualityDown", quality.transform, -220, -30, 80, 80, typeof(Image), typeof(OBTAVEL.Linker.PointerClickHandler)).GetComponent<PointerClickHandler>();
			quality.increaseLevel = UI("QualityUp", quality.transform, 220, -30, 80, 80, typeof(Image), typeof(OBTAVEL.Linker.PointerClickHandler)).GetComponent<PointerClickHandler>();
		}

		// A pause button on its own canvas over the game, and the pause panel with a resume button.
		[Scene("Intro")][Scene("DressScout")][Scene("WakeUpLouie")][Scene("WakeUpArchie")][Scene("WakeUpToni")]
		[Scene("WakeUpMark")][Scene("Intermediate")][Scene("TiesDistribution")][Scene("Pairing")][Scene("Crossing")]
		[Scene("BerriesEntry")][Scene("BerriesShooter")][Scene("MushroomsEntry")][Scene("MushroomsGame")][Scene("TentAssembling")]
		[Scene("BonfireGame")][Scene("BoilerGame")][Scene("TiesDistibution2")][Scene("TimeToSleep")][Scene("TimeToSleep2")]
		[Scene("Intermediate2")][Scene("RavineGame")][Scene("SaveLouie")][Scene("FlagInForest")][Scene("Final")]
		static void PauseUI()
		{
			// Order 10 keeps the pause canvas above a scene canvas of order 0.
			var canvas = SceneCanvas("PauseCanvas", 10);
			UIButton("PauseButton", canvas, 560, 300, "Pause", typeof(PauseToggleButton));
			var pause = Dialogue<OBTAVEL.Linker.PausePanel>("Pause", canvas, 0, 500, 300);
			pause.show_on_esc = false;
			Label("Title", pause.pannel, 0, 80, "Pause");
			// The resume control is labelled "Play" and carries PauseButton.
			UIButton("Resume", pause.pannel, 0, -40, "Play", typeof(PauseButton));
		}

	}
}
