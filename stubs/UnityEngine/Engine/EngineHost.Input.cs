// Stand-in for the Unity engine's input and physics steps: the host's pointer and keys, mouse messages on 2D colliders, UI pointer events, triggers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		enum Ev { Down, Move, Up }
		static readonly Queue<(Ev e, Vector2 p)> pointerQueue = new Queue<(Ev, Vector2)>();
		static readonly List<KeyCode> keyQueue = new List<KeyCode>();
		static GameObject mouseDownHit, mouseLastHit;
		internal static PointerEventData ui = new PointerEventData(null);

		// Each pointer event takes one frame (down, then held frames, then up); queued keys go down together at the next frame.
		public static void PointerDown(Vector2 screenPos) => pointerQueue.Enqueue((Ev.Down, screenPos));
		public static void PointerMove(Vector2 screenPos) => pointerQueue.Enqueue((Ev.Move, screenPos));
		public static void PointerUp() => pointerQueue.Enqueue((Ev.Up, default));
		public static void KeyDown(KeyCode key) => keyQueue.Add(key);
		public static bool InputPending => pointerQueue.Count > 0 || keyQueue.Count > 0;

		public static Vector2 WorldToScreen(Vector3 world) { var cam = Camera.main; return cam != null ? (Vector2)cam.WorldToScreenPoint(world) : (Vector2)world; }
		// Centre on screen of the object's UI rect, collider, renderer or, failing those, its position.
		public static Vector2 ScreenPositionOf(GameObject go)
		{
			Canvas.DriveAll();
			if (go.transform is RectTransform rt && go.GetComponentsInParent<Canvas>(true).Length > 0) { var c = Graphic.ScreenCorners(rt); return (c[0] + c[2]) / 2f; }
			var col = go.GetComponent<Collider2D>();
			if (col != null) return WorldToScreen(col.bounds.center);
			var r = go.GetComponent<Renderer>();
			return WorldToScreen(r != null ? r.bounds.center : go.transform.position);
		}
		// The Animator's current state or the playing legacy Animation clip; null when there is none.
		public static string AnimationOf(GameObject go)
		{
			var a = go.GetComponent<Animator>();
			if (a != null && a.m_State != null) return a.m_State;
			var an = go.GetComponent<Animation>();
			return an != null && an.isPlaying ? an.m_Playing.name : null;
		}

		static partial void ResetInput()
		{
			pointerQueue.Clear(); keyQueue.Clear();
			mouseDownHit = mouseLastHit = null;
			ui = new PointerEventData(null);
			Input.pos = Input.delta = Vector2.zero;
			Input.held = Input.down = Input.up = false;
			Input.keys.Clear(); Input.keysDown.Clear(); Input.keysUp.Clear();
			Physics2D.Reset();
			Renderer.layers.RemoveRange(1, Renderer.layers.Count - 1);
			EventSystem.Reset();
			Gizmos.color = Color.white;
		}

		static partial void ProcessInput()
		{
			var prevKeys = Input.keys.ToArray();
			Input.keys.Clear();
			Input.keys.UnionWith(keyQueue);
			Input.keysDown.UnionWith(keyQueue);
			Input.keysUp.UnionWith(prevKeys.Where(k => !Input.keys.Contains(k)));
			keyQueue.Clear();

			var prev = Input.pos;
			if (pointerQueue.Count > 0)
			{
				var (e, p) = pointerQueue.Dequeue();
				if (e == Ev.Up) { if (Input.held) { Input.held = false; Input.up = true; } }
				else { Input.pos = p; if (e == Ev.Down && !Input.held) Input.held = Input.down = true; }
			}
			Input.delta = Input.pos - prev;
			Canvas.DriveAll();
			MouseMessages();
			UIEvents();
		}

		static void Message(GameObject go, string name) { if (go != null) Runtime.SendMessage(go, name, null, false, SendMessageOptions.DontRequireReceiver, false); }

		// OnMouse* messages on the topmost enabled collider under the pointer, in the engine's order.
		static void MouseMessages()
		{
			var cam = Camera.main;
			GameObject hit = null;
			// The hit is looked for only while the pointer is held or on its release frame, and
			// only among 2D colliders, so OnMouseEnter, OnMouseOver and OnMouseExit follow a
			// pressed pointer alone; Unity also sends them for 3D colliders and for a mouse
			// hovering with no button down.
			if (cam != null && (Input.held || Input.up))
			{
				Vector2 w = cam.ScreenToWorldPoint(Input.pos);
				hit = Physics2D.Topmost(Physics2D.All(cam.cullingMask & ~(1 << 2), Physics2D.queriesHitTriggers).Where(c => Physics2D.Inside(c, w))).FirstOrDefault()?.gameObject;
			}
			if (Input.down) { if (hit != null) { mouseDownHit = hit; Message(hit, "OnMouseDown"); } }
			else if (!Input.held) { if (mouseDownHit != null) { if (hit == mouseDownHit) Message(hit, "OnMouseUpAsButton"); Message(mouseDownHit, "OnMouseUp"); } mouseDownHit = null; }
			else if (mouseDownHit != null) Message(mouseDownHit, "OnMouseDrag");
			if (hit == mouseLastHit) Message(hit, "OnMouseOver");
			else { Message(mouseLastHit, "OnMouseExit"); Message(hit, "OnMouseEnter"); Message(hit, "OnMouseOver"); }
			mouseLastHit = hit;
		}

		// The touch input module of the event system: enter/exit, down, drag, up and click on the topmost raycast target.
		static void UIEvents()
		{
			var es = EventSystem.current;
			var d = ui;
			if (es == null || !Input.held && !Input.up) { if (d.pointerEnter != null) EnterExit(d, null); return; }
			var rr = GraphicRaycaster.RaycastAll(Input.pos).FirstOrDefault();
			var over = rr.gameObject;
			d.position = Input.pos; d.delta = Input.delta; d.pointerCurrentRaycast = rr; d.button = PointerEventData.InputButton.Left;
			if (Input.down)
			{
				d.eligibleForClick = true; d.dragging = false; d.delta = Vector2.zero;
				// clickCount is always 1 here, unlike Unity's input modules, which count quick
				// repeated clicks on the same object.
				d.pressPosition = d.position; d.pointerPressRaycast = rr; d.clickTime = Time.unscaledTime; d.clickCount = 1;
				EnterExit(d, over);
				d.pointerPress = ExecuteEvents.ExecuteHierarchy(over, d, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
				d.rawPointerPress = over;
				// Unity's input module also sends initializePotentialDrag to this drag handler on
				// press; this stub does not.
				d.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
			}
			else if (Input.held)
			{
				EnterExit(d, over);
				if (d.pointerDrag != null && d.delta != Vector2.zero)
				{
					if (!d.dragging && (d.position - d.pressPosition).sqrMagnitude >= es.pixelDragThreshold * es.pixelDragThreshold) { ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.beginDragHandler); d.dragging = true; }
					if (d.dragging)
					{
						if (d.pointerPress != d.pointerDrag) { ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler); d.eligibleForClick = false; d.pointerPress = d.rawPointerPress = null; }
						ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
					}
				}
			}
			else
			{
				ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
				var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
				if (click != null && d.pointerPress == click && d.eligibleForClick) ExecuteEvents.Execute(click, d, ExecuteEvents.pointerClickHandler);
				// No drop event is sent to the object under the pointer when a drag ends, unlike
				// Unity, which runs the drop handler up that object's hierarchy before endDrag.
				if (d.pointerDrag != null && d.dragging) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.endDragHandler);
				d.eligibleForClick = d.dragging = false;
				d.pointerPress = d.rawPointerPress = d.pointerDrag = null;
				EnterExit(d, null);
			}
		}

		// Exit from the old object up to the common parent, enter from the new one up to it.
		static void EnterExit(PointerEventData d, GameObject target)
		{
			if (target == null || d.pointerEnter == null)
			{
				foreach (var h in d.hovered.ToArray()) ExecuteEvents.Execute(h, d, ExecuteEvents.pointerExitHandler);
				d.hovered.Clear();
				if (target == null) { d.pointerEnter = null; return; }
			}
			if (d.pointerEnter == target) return;
			GameObject common = null;
			if (d.pointerEnter != null)
				for (var t = target.transform; t != null; t = t.parent) if (d.pointerEnter.transform.IsChildOf(t)) { common = t.gameObject; break; }
			if (d.pointerEnter != null)
				for (var t = d.pointerEnter.transform; t != null && t.gameObject != common; t = t.parent) { ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerExitHandler); d.hovered.Remove(t.gameObject); }
			d.pointerEnter = target;
			for (var t = target.transform; t != null && t.gameObject != common; t = t.parent) { ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerEnterHandler); d.hovered.Add(t.gameObject); }
		}

		static partial void ProcessPhysics() => Physics2D.Step(Time.fixedDeltaTime);

		static partial void EndOfFrame()
		{
			Input.down = Input.up = false;
			Input.delta = Vector2.zero;
			Input.keysDown.Clear(); Input.keysUp.Clear();
		}
	}
}
