/*
 * A hidden Listener component is added to the ServiceContainer on the first subscription. It
 * forwards OnApplicationPause, true on pause and false on resume, to every handler.
 */
using System;
using UnityEngine;

namespace OBTAVEL
{
	// Passes the application's pause and resume on to static listeners.
	public static class ApplicationEventAgent
	{
		[AddComponentMenu("")]
		sealed class Listener : MonoBehaviour
		{
			void OnApplicationPause(bool pause)
			{
				if (on_pause != null)
					on_pause(pause);
			}
		}

		static Listener listener;
		static event Action<bool> on_pause;

		public static event Action<bool> OnPause
		{
			add
			{
				// The implicit bool test is also false for a destroyed listener, so a new one is
				// added.
				if (!listener)
					listener = ServiceContainer.AddComponent<Listener>();
				on_pause += value;
			}
			remove { on_pause -= value; }
		}
	}
}
