/*
 * Runs a transition without changing the scene. It fades to black and raises ScreenObscured, then
 * shows an interstitial if one is wanted and available. LoadAction then loads pending resources,
 * calls the given callback, fades back in and calls CompleteTransition.
 */
using System;
using System.Collections;
using UnityEngine;

namespace OBTAVEL.SceneManagement
{
	internal sealed class SimulationTransitionHandler : TransitionHandler
	{
		public readonly bool need_show_ads;
		private readonly Action OnScreenChanged;

		internal SimulationTransitionHandler(Action OnScreenChanged, bool show_ads, float override_duration) : base(override_duration)
		{
			this.OnScreenChanged = OnScreenChanged;
			need_show_ads = show_ads;
			visible_loading_ui = false;
			handle_loadables = true;
			fade_color = Color.black;
		}

		protected override void PrepareTransition()
		{
			ServiceFade.FadeScreen(1f, fade_in_duration, ScreenGotObscured, fade_color);
		}

		private void ScreenGotObscured()
		{
			ScreenObscured();
			// If an interstitial is shown, resuming is left to the ad-closed handlers.
			if (need_show_ads && ManagerGoogle.ShowInterstitial()) {
				return;
			}
			ContinueSwitchSceneAfterAd();
		}

		protected override IEnumerator LoadAction()
		{
			bool resources_loading = handle_loadables && SceneLoaderBase.IsResourcesAreWaiting();
			if (resources_loading) {
				if (visible_loading_ui)
					ServiceFade.ShowLoadingUI();
				yield return SceneLoaderBase.LoadResourcesAction();
			}
			// A callback exception is logged so that the fade-out and CompleteTransition still
			// run.
			try {
				if (OnScreenChanged != null)
					OnScreenChanged();
			}
			catch (Exception ex) {
				Utils.LogException(ex, "SceneLoader: OnScreenChanged Error:");
			}
			if (resources_loading && visible_loading_ui)
				ServiceFade.HideLoadingUI();
			// CompleteTransition clears the active handler when the fade ends, which allows the
			// next transition.
			ServiceFade.FadeScreen(0f, fade_out_duration, SceneLoaderBase.CompleteTransition, Color.black);
		}
	}
}
