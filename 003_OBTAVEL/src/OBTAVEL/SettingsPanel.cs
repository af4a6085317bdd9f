/*
 * A dialogue panel that reports each show or hide through the static OnSettingsShown event after
 * the base panel has changed state. It can be toggled from a button through OpenSettingsPannel.
 */
using UnityEngine;

namespace OBTAVEL {
	[AddComponentMenu("UI/OBTAVEL/Settings Panel", 100)]
	public class SettingsPanel : DialoguePanel {

		public delegate void Callback(bool is_shown);
		public static event Callback OnSettingsShown;

		//------------------------------------------------------------------
		protected override void OnEnable() {
			base.OnEnable();
		}

		//------------------------------------------------------------------
		protected override void OnDisable() {
			base.OnDisable();
		}

		protected override void ShowPannel(bool param, bool use_tween = true) {
			base.ShowPannel(param, use_tween);
			if(OnSettingsShown != null) {
				OnSettingsShown(param);
			}
		}

		protected override void ActivatePanelObjects(bool param) {
			base.ActivatePanelObjects(param);
		}

		public void OpenSettingsPannel() {
			// Inverts the current pannel_shown state, so repeated clicks alternate between opening
			// and closing.
			ShowPannel(!pannel_shown);
		}

	}
}
