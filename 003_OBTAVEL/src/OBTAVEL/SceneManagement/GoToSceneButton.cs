/*
 * Switches to the chosen scene with the default transition settings when the button is clicked.
 */
using UnityEngine;

namespace OBTAVEL.SceneManagement {
	[AddComponentMenu("OBTAVEL Utile/Go To Scene Button")]
	public class GoToSceneButton : ButtonClickHandler {

		public Scenes target;

		protected override void OnButtonClick() {
			SceneLoader.SwitchToScene(target);
		}
	}
}
