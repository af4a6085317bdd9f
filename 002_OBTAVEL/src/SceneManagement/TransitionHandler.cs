/*
 * Drives one scene transition: cover the screen, let scene offers run, load the target scene and
 * fade back. Constructing a handler schedules PrepareTransition for the next frame, so fluent
 * setters called right after construction apply before it runs. TransitionHandlerMain fades to
 * full cover, or skips the fade for the None method, then asks SceneLoaderBase to check offers.
 * The load coroutine starts from ContinueSwitchSceneAfterAd; it loads the scene, optionally with
 * resources and a loading UI, then fades back and completes the transition.
 */
namespace OBTAVEL.SceneManagement {
	using System.Collections;
	using UnityEngine;
	using UnityEngine.SceneManagement;

	public abstract class TransitionHandler {
		public float fade_out_duration;
		public float fade_in_duration;
		public Color fade_color;

		public bool visible_loading_ui = true;
		public bool handle_loadables = true;
		public bool allow_screen_obscured_event = true;

		Coroutine loadAction;

    protected internal TransitionHandler(float duration) {
      // A negative duration means the configured default; e.g. -1 uses the settings'
      // transition_duration for both fades.
      fade_in_duration = fade_out_duration = duration < 0 ? OBTAVELSettings.settings.transition_duration : duration;
      fade_color = Color.clear;
      NextFrameCall.Add(PrepareTransition);
    }

		/// <summary>
		/// Keeps the load coroutine from starting twice if the continue call repeats.
		/// </summary>
		private bool need_start_load = true;

		internal void ContinueSwitchSceneAfterAd() {
			if(need_start_load) {
				need_start_load = false;
				loadAction = CoroutineHandler.Start(LoadAction());
			}
		}

		protected abstract void PrepareTransition();

		protected void ScreenObscured() {
			if(allow_screen_obscured_event)
				SceneLoaderBase.ScreenObscured();
		}

		protected abstract IEnumerator LoadAction();

		/// <summary>
		/// Stops loading, clears the fade with zero duration and reports the transition complete at
		/// once.
		/// </summary>
		public void Complete() {
			CoroutineHandler.Stop(loadAction);
			ServiceFade.FadeScreen(0, 0);
			SceneLoaderBase.CompleteTransition();
		}

		public TransitionHandler VisibleLoading(bool visible_loading_ui) {
			this.visible_loading_ui = visible_loading_ui;
			return this;
		}

		public TransitionHandler FadeColor(Color fade_color) {
			this.fade_color = fade_color;
			return this;
		}

    public TransitionHandler HandleILoadable(bool handle_all_resources) {
      handle_loadables = handle_all_resources;
      return this;
    }

		public TransitionHandler FadeInDuration(float in_fade) {
			fade_in_duration = in_fade;
			return this;
		}

		public TransitionHandler FadeOutDuration(float out_fade) {
			fade_out_duration = out_fade;
			return this;
		}

		public TransitionHandler AllowScreenObscuredEvent(bool allow) {
			allow_screen_obscured_event = allow;
			return this;
		}
	}

	internal sealed class TransitionHandlerMain : TransitionHandler {

		public readonly TransitionMethod transition_type;
		public readonly LoadSceneMode scene_load_mode;

		internal TransitionHandlerMain(float duration, TransitionMethod transition_type, LoadSceneMode scene_load_mode) : base(duration) {
			// Default resolves to the configured transition method at construction.
			if(transition_type == TransitionMethod.Default)
        transition_type = OBTAVELSettings.settings.transition_method;
			this.transition_type = transition_type;
			this.scene_load_mode = scene_load_mode;
		}

		protected override void PrepareTransition() {
			switch (transition_type) {
				case TransitionMethod.None:
					ServiceFade.CallEventBeganToGetDark();
					ChangeScene();
					break;
				default:
					// ChangeScene runs as the fade callback, once the screen is fully covered.
					ServiceFade.FadeScreen(1, fade_in_duration, ChangeScene, fade_color);
					break;
      }
		}

		void ChangeScene() {
      ScreenObscured();
      SceneLoaderBase.CheckAllOffers();
    }

    protected override IEnumerator LoadAction() {
      // Only the Tween method shows the loading UI and loads ILoadable resources.
      if(transition_type == TransitionMethod.Tween && visible_loading_ui) {
        ServiceFade.ShowLoadingUI();
      }
			// Reports a small non-zero progress before any loading work begins.
			SceneLoaderBase.ChangeLoadProgress(0.01f);
      if(handle_loadables && transition_type == TransitionMethod.Tween)
        yield return SceneLoaderBase.LoadResourcesAction();
      string targetScene = SceneLoaderBase.GetTargetSceneName();
      if(OBTAVELSettings.settings.async_load) {
        var a_op = SceneManager.LoadSceneAsync(targetScene, scene_load_mode);
        while (!a_op.isDone) {
          SceneLoaderBase.ChangeLoadProgress(a_op.progress);
          yield return null;
        }
      } else {
        SceneManager.LoadScene(targetScene, scene_load_mode);
      }
      while(!SceneLoaderBase.IsSceneActive(targetScene)) yield return null;
			// After the target scene is active, None reports completion at once; other methods
			// hide the loading UI, fade back over fade_out_duration and complete in the fade
			// callback.
			switch(transition_type) {
				case TransitionMethod.None:
					ServiceFade.CallEventBecameFullyVisible();
					SceneLoaderBase.CompleteTransition();
					break;
				default:
					if(visible_loading_ui) {
						ServiceFade.HideLoadingUI();
					}
					ServiceFade.FadeScreen(0, fade_out_duration, SceneLoaderBase.CompleteTransition);
					break;
			}
		}
	}
}
