/*
 * Toggles a quit confirmation on Escape. If the warning panel is already up it is hidden.
 * Otherwise it opens with the localized text, quits the application on accept, and does nothing on
 * cancel or fade click.
 */
using UnityEngine;

namespace OBTAVEL {
	using Localization;

	[AddComponentMenu("OBTAVEL Utile/Quit Dialog on scene")]
	public class QuitMenu : MonoBehaviour {

		[OBTAVEL.Localization.LocalizedTextKey]
		[Header("Show Quit dialog on press Escape")]
		public string localizationKey = "quit_dialogue";
		public string defaultMessage = "Do you want to quit ?";

		protected void OnEnable() {
			KeyListener.AddKey(KeyCode.Escape, ShowQuitDialogue);
		}

		protected void OnDisable() {
			KeyListener.OnKeyPressed -= ShowQuitDialogue;
		}

		public void ShowQuitDialogue() {
			//проверяем состояние текущего окна
			if(WarningPanel.IsShown) {
				HideDialogue();
			} else {
				// defaultMessage is the fallback text passed to the lookup along with the key.
				WarningPanel.Show(LocalizationManager.GetString(localizationKey, defaultMessage))
					.OnAccept(UnityEngine.Application.Quit)
					.OnCancel(null)
					.OnFadeClick(null);
			}
		}

		private void ShowQuitDialogue(KeyCode key) {
			if(key == KeyCode.Escape) {
				ShowQuitDialogue();
			}
		}

		public void HideDialogue() {
			WarningPanel.Hide();
		}
	}
}
