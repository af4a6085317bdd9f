// Stand-in for UnityEngine: Input polling (one pointer that is both mouse button 0 and touch 0, keys), KeyCode and Touch.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		// Set once a frame by EngineHost.ProcessInput.
		internal static Vector2 pos, delta;
		internal static bool held, down, up;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition => pos;
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 and KeyCode.Mouse1 and Mouse2 always read
		/// false here, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 ? held : keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 ? down : keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => key == KeyCode.Mouse0 ? up : keysUp.Contains(key);
		public static bool anyKey => held || keys.Count > 0;
		public static bool anyKeyDown => down || keysDown.Count > 0;
		public static int touchCount => held || up ? 1 : 0;
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
			// fingerId is always 0 and tapCount always 1 here, whereas Unity counts quick repeated
			// taps.
			return new Touch { position = pos, deltaPosition = delta, tapCount = 1, phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary };
		}
		public static Touch[] touches => touchCount > 0 ? new[] { GetTouch(0) } : new Touch[0];
	}
}
