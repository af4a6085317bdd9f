// Stand-in for UnityEngine UI: Canvas (drives its RectTransform onto the screen), CanvasGroup, CanvasScaler, GraphicRaycaster, Graphic, Image and Text.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public int sortingOrder;
		public bool overrideSorting;
		public Camera worldCamera;
		public float planeDistance = 100f;
		float m_ScaleFactor = 1f;
		public float scaleFactor { get => m_ScaleFactor; set => m_ScaleFactor = Mathf.Max(value, 0.01f); }
		public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
		public Canvas rootCanvas { get { var r = this; foreach (var c in GetComponentsInParent<Canvas>()) if (c.enabled) r = c; return r; } }
		// The camera that maps this canvas to the screen; null: its world units are screen pixels.
		internal Camera Cam => renderMode == RenderMode.ScreenSpaceOverlay ? null : renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : worldCamera != null ? worldCamera : Camera.main;
		internal int Order => overrideSorting || isRootCanvas ? sortingOrder : transform.parent.GetComponentInParent<Canvas>().Order;

		void OnEnable() => Drive();
		internal static void DriveAll() { foreach (var c in Runtime.comps.OfType<Canvas>().ToArray()) if (!c.destroyed && c.isActiveAndEnabled) c.Drive(); }
		// A screen-space root canvas covers the screen: one canvas unit is scaleFactor pixels.
		internal void Drive()
		{
			if (!isRootCanvas || renderMode == RenderMode.WorldSpace || !(transform is RectTransform rt)) return;
			var scaler = GetComponent<UI.CanvasScaler>();
			if (scaler != null && scaler.enabled) scaleFactor = scaler.Factor();
			float w = Screen.width, h = Screen.height, k = scaleFactor, ws = k;
			var size = new Vector2(w / k, h / k);
			if (rt.sizeDelta != size)
			{
				// Children keep their anchored positions when the canvas changes size, as anchors do.
				var kids = rt.GetComponentsInChildren<RectTransform>(true).Skip(1).Select(t => (t, a: t.anchoredPosition)).ToList();
				rt.sizeDelta = size;
				foreach (var (t, a) in kids) t.anchoredPosition = a;
			}
			rt.pivot = new Vector2(0.5f, 0.5f);
			var cam = Cam;
			if (cam == null) { rt.position = new Vector3(w / 2f, h / 2f, 0f); rt.rotation = Quaternion.identity; }
			else
			{
				rt.position = cam.transform.position + cam.transform.forward * planeDistance;
				rt.rotation = cam.transform.rotation;
				ws = k * 2f * (cam.orthographic ? cam.orthographicSize : planeDistance * (float)System.Math.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad)) / h;
			}
			var ps = rt.parent != null ? rt.parent.lossyScale : Vector3.one;
			rt.localScale = new Vector3(ws / ps.x, ws / ps.y, ws / ps.z);
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;
		public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;

		// Whether the groups above t let the pointer through (or allow interaction).
		internal static bool Allow(Transform t, bool interaction)
		{
			for (; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!(interaction ? g.interactable : g.blocksRaycasts)) return false;
					if (g.ignoreParentGroups) return true;
				}
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
		public ScaleMode uiScaleMode;
		public ScreenMatchMode screenMatchMode;
		public Vector2 referenceResolution = new Vector2(800f, 600f);
		public float matchWidthOrHeight, scaleFactor = 1f;

		internal float Factor()
		{
			if (uiScaleMode == ScaleMode.ConstantPixelSize) return scaleFactor;
			// When Screen.dpi is 0 this returns 0, which the canvas setter raises to 0.01; Unity's
			// scaler uses its fallback screen DPI instead.
			if (uiScaleMode == ScaleMode.ConstantPhysicalSize) return Screen.dpi / 96f;
			float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
			switch (screenMatchMode)
			{
				case ScreenMatchMode.Expand: return Mathf.Min(w, h);
				case ScreenMatchMode.Shrink: return Mathf.Max(w, h);
				default: return Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), matchWidthOrHeight));
			}
		}
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		/// <summary>
		/// This flag is never read, so graphics facing away from the camera are still hit; Unity
		/// skips them while it is true.
		/// </summary>
		public bool ignoreReversedGraphics = true;

		static void Walk(Transform t, List<Graphic> order)
		{
			foreach (var g in t.GetComponents<Graphic>()) order.Add(g);
			foreach (Transform c in t) Walk(c, order);
		}
		// Every raycast target under the screen point, topmost first: overlay canvases over camera ones, then higher sorting order, then later drawn.
		internal static List<RaycastResult> RaycastAll(Vector2 screen)
		{
			Canvas.DriveAll();
			var order = new List<Graphic>();
			foreach (var root in EngineHost.Roots()) if (root.activeInHierarchy) Walk(root.transform, order);
			var hits = new List<(RaycastResult r, int overlay)>();
			for (int i = 0; i < order.Count; i++)
			{
				var g = order[i];
				var canvas = g.canvas;
				if (!g.raycastTarget || !g.isActiveAndEnabled || canvas == null || !(canvas.GetComponent<GraphicRaycaster>() is GraphicRaycaster gr && gr.isActiveAndEnabled)) continue;
				if (!CanvasGroup.Allow(g.transform, false) || !g.Contains(screen, out var world)) continue;
				hits.Add((new RaycastResult { gameObject = g.gameObject, sortingOrder = canvas.Order, depth = i, screenPosition = screen, worldPosition = world }, canvas.rootCanvas.Cam == null ? 1 : 0));
			}
			return hits.OrderByDescending(h => h.overlay).ThenByDescending(h => h.r.sortingOrder).ThenByDescending(h => h.r.depth).Select(h => h.r).ToList();
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public bool raycastTarget = true;
		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentsInParent<Canvas>().FirstOrDefault(c => c.enabled);

		// The rect's corners in screen pixels, through the camera of its root canvas.
		internal static Vector3[] ScreenCorners(RectTransform rt)
		{
			var w = new Vector3[4];
			rt.GetWorldCorners(w);
			var cam = rt.GetComponentsInParent<Canvas>(true).FirstOrDefault(c => c.enabled)?.rootCanvas.Cam;
			return cam == null ? w : w.Select(p => cam.WorldToScreenPoint(p)).ToArray();
		}
		internal bool Contains(Vector2 screen, out Vector3 world)
		{
			var c = ScreenCorners(rectTransform);
			world = (c[0] + c[2]) / 2f;
			// A rect scaled to nothing is hit nowhere.
			return c[0] != c[2] && Physics2D.InPoly(c.Select(p => (Vector2)p).ToArray(), screen);
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		float m_FillAmount = 1f;
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		public int fontSize = 14;
		public TextAnchor alignment;
	}
}
