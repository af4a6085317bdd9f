/*
 * Drives an Image's fill amount from scene load progress, resetting it to empty on enable and
 * listening only while enabled.
 */
using OBTAVEL.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using OBTAVEL.Audio;

namespace OBTAVEL.SceneManagement {
	[RequireComponent(typeof(Image))]
	public class LoadingIndicator : MonoBehaviour {

		private Image indicator;

		void Awake() {
			indicator = GetComponent<Image>();
		}

		void UpdateIndicator(float progress) {
			indicator.fillAmount = progress;
		}

		void OnEnable() {
			UpdateIndicator(0.0f);
			SceneLoaderBase.OnLoadProgressChange += UpdateIndicator;
		}

		void OnDisable() {
			// Unsubscribing stops the static event from updating a disabled indicator.
			SceneLoaderBase.OnLoadProgressChange -= UpdateIndicator;
		}

	}

}
