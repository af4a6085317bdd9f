/*
 * Binds a settings toggle to the sound-effect mute state or to vibration, reading the state in on
 * enable and writing user changes back. Music toggles, and vibration toggles where the platform
 * disallows it, hide themselves in Awake.
 */
using OBTAVEL.Audio;
using UnityEngine;

namespace OBTAVEL.Audio {
	[AddComponentMenu("Audio/Audio Toggle", 100)]
	public class AudioToggle : ToggleButton {

		public enum Toggles { Music, Sounds, Vibro}
		public Toggles ToggleType = Toggles.Music;

		private bool active = false;
		
		protected override void Awake() {
			if(ToggleType == Toggles.Music || (ToggleType == Toggles.Vibro && !Vibration.IsAllowPlatform(Application.platform))) {
				gameObject.SetActive(false);
			} else {
				base.Awake();
			}
		}

		void OnEnable() {
			SetValues();
		}
		
		void SetValues() {
			// Kept false while SetToggle runs, so any value-changed callback that this refresh
			// causes is not written back.
			active = false;
			bool muted = false;
			switch(ToggleType) {
				case Toggles.Music:
					muted = AudioController.GetGroup(StreamGroup.MUSIC).IsMuted();
					break;
				case Toggles.Sounds:
					muted = AudioController.GetGroup(StreamGroup.FX).IsMuted();
					break;
				case Toggles.Vibro:
					muted = !Vibration.IsEnabled();
					break;
				default:
					break;
			}
			SetToggle(muted);
			active = true;
		}
		
		protected override void OnValueChanged(bool param) {
			if(active) {
				switch(ToggleType) {
					case Toggles.Sounds:
						AudioControllerBase.MuteAllStreams(param);
						break;
					case Toggles.Vibro:
						// The toggle value means muted, so vibration is enabled when the value is
						// false.
						Vibration.SetEnabled(!param);
						break;
					default:
						break;
				}
			}
		}
	}
}
