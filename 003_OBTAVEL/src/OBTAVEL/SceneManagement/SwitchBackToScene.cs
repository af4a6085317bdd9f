/*
 * Switches to a chosen scene when Escape is pressed, registering the key with KeyListener and
 * listening for presses only while enabled.
 */
using UnityEngine;
using OBTAVEL.ADS;

namespace OBTAVEL.SceneManagement {
	[AddComponentMenu("OBTAVEL Utile/Switch Back To Scene", 100)]
	public class SwitchBackToScene : MonoBehaviour {

		[Header("Call change scene on press Escape")]
        public Scenes target_scene;
		
		private void OnEnable() {
			KeyListener.AddKey(KeyCode.Escape);
			KeyListener.OnKeyPressed += ProcessKey;
		}

		private void OnDisable() {
			KeyListener.OnKeyPressed -= ProcessKey;
		}

		public void ProcessKey(KeyCode key) {
			// Any other key that KeyListener reports is ignored.
			if(key == KeyCode.Escape) {
				Action();
			}
		}
		
		public void Action() {
            SceneLoader.SwitchToScene(target_scene);
		}
	}
}
