/*
 * Stretches a RectTransform's right anchor with scene load progress, resetting it to zero on
 * enable and listening only while enabled.
 */
using OBTAVEL.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using OBTAVEL.Audio;

namespace OBTAVEL.SceneManagement {
	[RequireComponent(typeof(RectTransform))]
	public class LoadingProgressRect : MonoBehaviour {

		private RectTransform transform;

		void Awake() {
			transform = GetComponent<RectTransform>();
		}

		void OnEnable() {
			OnLoadProgressChange(0.0f);
			SceneLoaderBase.OnLoadProgressChange += OnLoadProgressChange;
		}

		void OnDisable() {
			SceneLoaderBase.OnLoadProgressChange -= OnLoadProgressChange;
		}

		void OnLoadProgressChange(float percent) {
			// Progress 0.5 puts the right anchor halfway across the parent; the top anchor stays
			// at 1.
			transform.anchorMax = new Vector2(percent, 1);
		}
	}

}
