// The fade screen that covers scene switches, with the loading bar and percent the game shows on it, and the
// UI pieces (canvas, buttons) of the scenes that switch by buttons.
using System;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static class Navigation
	{
		// A screen-space canvas with the event system its buttons need.
		public static Transform UICanvas(string name = "Canvas")
		{
			if (UnityEngine.Object.FindObjectOfType<EventSystem>() == null)
				new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
			var go = new GameObject(name, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
			var scaler = go.AddComponent<CanvasScaler>();
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			scaler.referenceResolution = new Vector2(1280, 720);
			return go.transform;
		}

		// A UI element at a place on its parent, with the given components (a clickable one gets an Image first).
		public static GameObject UI(string name, Transform parent, Vector2 at, Vector2 size, params Type[] components)
			=> SceneBuilders.UI(name, parent, at.x, at.y, size.x, size.y, components);

		public static T UIButton<T>(string name, Transform parent, Vector2 at, Vector2 size) where T : Component
			=> UI(name, parent, at, size, typeof(Image), typeof(Button), typeof(T)).GetComponent<T>();
	}

	public static partial class SceneBuilders
	{
		// ServiceFade's prefab: a black full-screen Image under a CanvasGroup; its children are the loading UI.
		[Prefab("FadeScreen")]
		static GameObject FadeScreen()
		{
			var root = new GameObject("FadeScreen", typeof(RectTransform), typeof(Image), typeof(CanvasGroup));
			var rt = (RectTransform)root.transform;
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			rt.sizeDelta = Vector2.zero;
			root.GetComponent<Image>().color = Color.black;
			var bar = Navigation.UI("LoadingBar", rt, new Vector2(0, -250), new Vector2(600, 30), typeof(Image), typeof(LoadingIndicator));
			bar.GetComponent<Image>().raycastTarget = false;
			((RectTransform)Navigation.UI("Fill", bar.transform, Vector2.zero, Vector2.zero, typeof(LoadingProgressRect)).transform).anchorMin = Vector2.zero;
			var percent = Navigation.UI("LoadingPercent", rt, new Vector2(0, -200), new Vector2(200, 40), typeof(Text), typeof(LoadingPercent));
			percent.GetComponent<Text>().raycastTarget = false;
			bar.SetActive(false);
			percent.SetActive(false);
			root.AddComponent<OBTAVEL.Linker.ServiceFade>();
			return root;
		}
	}
}
