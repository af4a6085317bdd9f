// Stand-in for EasyTouch: On_TouchStart is raised when the pointer goes down, with the topmost 2D collider's object under it.
using UnityEngine;

public class Gesture
{
	public GameObject pickedObject;
}

public class EasyTouch : MonoBehaviour
{
	public delegate void TouchStartHandler(Gesture gesture);

	static EasyTouch s_Instance;
	static TouchStartHandler s_TouchStart;

	// Subscribing makes sure an EasyTouch object is there to watch the pointer.
	public static event TouchStartHandler On_TouchStart
	{
		add
		{
			if (s_Instance == null) { s_TouchStart = null; s_Instance = new GameObject("EasyTouch").AddComponent<EasyTouch>(); DontDestroyOnLoad(s_Instance.gameObject); }
			s_TouchStart += value;
		}
		remove => s_TouchStart -= value;
	}

	void Update()
	{
		if (s_Instance != this || !Input.GetMouseButtonDown(0) || s_TouchStart == null) return;
		var gesture = new Gesture();
		var cam = Camera.main;
		if (cam != null)
		{
			var hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition));
			if (hit != null) gesture.pickedObject = hit.gameObject;
		}
		s_TouchStart(gesture);
	}
}
