/*
 * Pauses and resumes time-dependent game state by zeroing Time.timeScale, pausing the DOTween
 * tweens that are playing and raising OnPause. Game code pauses through SetPause and TogglePause,
 * which record the choice in game_paused. Ad display and application pause events pause and resume
 * too, but are ignored while the game itself holds a pause, so closing an ad does not resume a
 * game the player paused. Subscribe, marked with AwakeStatic, hooks those events.
 */
namespace OBTAVEL {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using DG.Tweening;
	using UnityEngine;

	/// <summary> Contain functions for pause Time-dependent functions.</summary>
	public static class PauseManager {
	  public static event Action<bool> OnPause;
		static bool debug_mode = false;

		static bool game_paused = false;
		/// <summary>
		/// paused is the current state; game_paused remembers only pauses requested by game code.
		/// </summary>
		static bool paused = false;
		static List<Tween> paused_tweens = null;

		[AwakeStatic]
		public static void Subscribe() {
			AwakeStatic.Done(typeof(PauseManager));
			ManagerGoogle.OnInterstitialShown += InterstitialShown;
			ManagerGoogle.OnRewardedShown += InterstitialShown;
			ManagerGoogle.OnInterstitialClosed += InterstitialClosed;
			ManagerGoogle.OnRewardedClosed += InterstitialClosed;
			ApplicationEventAgent.OnPause += OnApplicationPause;
		}

    /// <summary>
    /// Forces a zero time scale again on every fixed update while paused, and stops on the first
    /// fixed step after unpausing.
    /// </summary>
    static IEnumerator UpdateTimeScale() {
      WaitForFixedUpdate fixedDelay = new WaitForFixedUpdate();
      while(paused) {
        Time.timeScale = 0;
        yield return fixedDelay;
      }
    }

		private static void OnApplicationPause(bool pause) {
			DebugLog("PauseManager: OnApplicationPause " + pause);
			if(!game_paused)
				SetPause(pause, false);
		}

		private static void InterstitialShown() {
			if(!game_paused)
				SetPause(true, false);
		}

		private static void InterstitialClosed() {
			if(!game_paused)
				SetPause(false, false);
		}

		public static bool IsPaused() {
			return paused;
		}

		public static void TogglePause() {
			SetPause(!IsPaused());
		}

		public static void SetPause(bool pause) {
			SetPause(pause, true);
		}

    private static void SetPause(bool pause, bool save_state) {
			// A call with the state already in effect does nothing, so tweens are never captured
			// twice.
			if(pause != paused) {
				paused = pause;
				if(save_state)
					game_paused = pause;
				Time.timeScale = pause ? 0.0f : 1.0f;
				DebugLog("setPause " + pause + " timescale == " + (pause ? 0.0f : 1.0f));
				if(pause) {
					// Only the tweens playing now are stored, so resuming restarts just those and
					// leaves tweens paused elsewhere paused.
					paused_tweens = DOTween.PlayingTweens();
					DOTween.PauseAll();
          CoroutineHandler.Start(UpdateTimeScale());
				} else if(paused_tweens != null) {
					for(int i = 0; i < paused_tweens.Count; ++i)
						paused_tweens[i].Play();
					paused_tweens = null;
				}
				if(OnPause != null) OnPause.Invoke(pause);
			}
		}

		private static void DebugLog(string message) {
			if(debug_mode)
				Debug.Log("PauseManager: " + message);
		}
	}
}
