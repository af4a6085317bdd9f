/*
 * Plays the configured click sound, even while paused, and a short vibration when the object gets
 * a pointer click and its own enabled flag is set.
 */
namespace OBTAVEL {
	using OBTAVEL.Audio;
	using UnityEngine;
	using UnityEngine.EventSystems;

	[AddComponentMenu("Audio/Click Sound", 100)]
	public class ButtonClickSound : MonoBehaviour, IPointerClickHandler {

		private bool isEnabled = true;

		/// <summary>
		/// This property hides the component's own enabled and only gates OnPointerClick.
		/// </summary>
		public bool enabled {
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public static void Play() {
			AudioControllerBase.Play(OBTAVELSettings.settings.click_btn_sound).IgnorePause().Start();
			Vibration.Vibrate(20);
		}

		/// <summary>
		/// Implements method from interface 'IPointerClickHandler'
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerClick(PointerEventData eventData) {
			
			if(isEnabled) {
				Play();
			}

		}
	}
}
