/*
 * Core of scene switching. It keeps at most one active TransitionHandler, the target and suspended
 * scene names, and properties read from OBTAVELSettings. SwitchToScene and ApplyTransition install
 * a handler only when none is active; CompleteTransition clears it, and IsLoadingLevel reports
 * whether one is set. StaticAwake subscribes to the ad-closed events so a paused transition can
 * resume, and it starts the splash sequence when the game starts in zero_scene. Exceptions thrown
 * by listeners of OnScreenObscured and OnLoadProgressChange are logged, not passed on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace OBTAVEL.SceneManagement
{
	public partial class SceneLoaderBase
	{
		/// <summary>
		/// Compared with the active scene in StaticAwake to decide whether to play the splash
		/// scenes.
		/// </summary>
		public const string zero_scene = "InitScene";   // Рабочая сцена
		public const string none_scene = "None";        // Нет сцены

        private static string suspended_scene;
		private static TransitionHandler transition_handler;
		/// <summary>
		/// Starts as the first scene from the settings when the class is initialised.
		/// </summary>
		private static string _target_scene = first_scene;
		//----------------------------------------------------------------------------//

		public static bool async_load { get { return OBTAVELSettings.settings.async_load; } }
		/// <summary>
		/// Each accessor reads OBTAVELSettings.settings on every use, so later changes to the
		/// settings apply to the next read.
		/// </summary>
		public static string[] splash_scenes { get { return OBTAVELSettings.settings.splash_scenes; } }
		public static string first_scene { get { return OBTAVELSettings.settings.first_scene_name; } }
		public static float splash_duration { get { return OBTAVELSettings.settings.splash_duration; } }
		public static float transition_duration { get { return OBTAVELSettings.settings.transition_duration; } }
		public static TransitionMethod transition_method { get { return OBTAVELSettings.settings.transition_method; } }

		[AwakeStatic(false)]
		public static void StaticAwake()
		{
			AwakeStatic.Done(typeof(SceneLoaderBase));
			// One delegate serves both the interstitial and the rewarded close events. It does
			// nothing when no transition is active.
			Action handler = ContinueSwitchSceneAfterAd;
			ManagerGoogle.OnInterstitialClosed += handler;
			ManagerGoogle.OnRewardedClosed += handler;

			if (zero_scene == GetCurrentSceneName()) {
				// Clears the screen to black before the splash sequence starts.
				UnityEngine.GL.Clear(false, true, UnityEngine.Color.black);
				LoadSplash();
			}
		}

		public static event Action OnScreenObscured;
		public static event Action<float> OnLoadProgressChange;

		internal static void ScreenObscured()
		{
			// A listener's exception is logged so that it does not stop the caller.
			try {
				if (OnScreenObscured != null)
					OnScreenObscured();
			}
			catch (Exception ex) {
				Utils.LogException(ex, "SceneLoader: OnScreenObscured Error: ");
			}
		}

		internal static void CompleteTransition()
		{
			transition_handler = null;
		}

		internal static void ChangeLoadProgress(float percent)
		{
			try {
				if (OnLoadProgressChange != null)
					OnLoadProgressChange(percent);
			}
			catch (Exception ex) {
				Utils.LogException(ex, "SceneLoader: OnLoadProgressChange Error:");
			}
		}

		[Obsolete("Deprecated. Use IsSceneActive instead", true)]
		public static bool IsSceneLoaded(string scene_name)
		{
			return false;
		}

		public static bool IsSceneActive(string scene_name)
		{
			Scene active_scene = SceneManager.GetActiveScene();
			// The match is case-insensitive. "none" also matches when the active scene has build
			// index 0.
			return active_scene.name.Equals(scene_name, StringComparison.OrdinalIgnoreCase)
				   || 
				   active_scene.buildIndex == 0 && none_scene.Equals(scene_name, StringComparison.OrdinalIgnoreCase);
		}

		public static string GetCurrentSceneName()
		{
			return SceneManager.GetActiveScene().name;
		}

		[Obsolete("Renamed to GetCurrentSceneName()")]
		public static string GetStringCurrentScene()
		{
			return GetCurrentSceneName();
		}

        public static string GetSuspendedSceneName()
        {
            return suspended_scene;
        }

		public static void SetTargetScene(string scene)
		{
			_target_scene = scene;
		}

		public static string GetTargetSceneName()
		{
			return _target_scene;
		}

		public static bool IsLoadingLevel()
		{
			return transition_handler != null;
		}

		public static TransitionHandler GetTransitionHandler()
		{
			return transition_handler;
		}

		public static TransitionHandler SwitchToScene(string target_scene, TransitionMethod transition_type = TransitionMethod.Default, float fade_duration = -1f, LoadSceneMode scene_load_mode = LoadSceneMode.Single)
		{
			// While a transition is running, the call logs an error and returns the running
			// handler instead of a new one. An empty name returns null.
			if (IsLoadingLevel())
				UnityEngine.Debug.LogError("SceneLoader: There is still a transition to the scene, so the next transition is impossible!");
			else {
				if (string.IsNullOrEmpty(target_scene)) {
					UnityEngine.Debug.LogError("SceneLoader: Switch to Null scene is impossible!");
					return null;
				}
				SetTargetScene(target_scene);
				transition_handler = new TransitionHandlerMain(fade_duration, transition_type, scene_load_mode);
			}
			return transition_handler;
		}

		public static TransitionHandler SimulateTransition(Action on_screen_obscured, bool show_interstitial = true, float override_duration = -1.0f)
		{
			return ApplyTransition(new SimulationTransitionHandler(on_screen_obscured, show_interstitial, override_duration));
		}

		public static TransitionHandler ApplyTransition(TransitionHandler handler)
		{
			// Same rule as SwitchToScene: while a transition runs, the handler passed in is
			// dropped and the active one is returned.
			if (IsLoadingLevel())
				UnityEngine.Debug.LogError("SceneLoader: There is still a transition to the scene, so the next transition is impossible!");
			else
				transition_handler = handler;

			return transition_handler;
		}
		//----------------------------------------------------------------------------//

		public static void LoadSplash()
		{
			CoroutineHandler.Start(SplashSequence());
		}

		static IEnumerator SplashSequence()
		{
			yield return new UnityEngine.WaitForEndOfFrame();
			// One switch is requested per splash scene, splash_duration seconds apart. With 2
			// splashes and 2 s, they come at the end of the first frame and at 2 s, and the first
			// scene at 4 s. A request made while a transition is still running is only logged.
			for (int i = 0; i < splash_scenes.Length; i++) {
				SwitchToScene(splash_scenes[i], TransitionMethod.Default);
				yield return new UnityEngine.WaitForSeconds(splash_duration);
			}
			SwitchToScene(first_scene, TransitionMethod.Default);
		}
	}
}
