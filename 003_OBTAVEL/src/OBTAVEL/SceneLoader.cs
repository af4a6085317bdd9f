/*
 * Gives the string-based SceneLoaderBase an API keyed by the Scenes enum, converting names with
 * Utils.ToEnum and falling back to Scenes.None. It also adds an older scene-change event and
 * helpers that override banner settings for the next scene. The banner helpers reach the lifecycle
 * objects registered as receivers with ServiceFade, such as the one SmallBannerLifecycle registers
 * in its static awake.
 */
using UnityEngine;
using System;
using OBTAVEL.ADS;
using OBTAVEL.Audio;
using OBTAVEL.SceneManagement;
using UnityEngine.SceneManagement;

namespace OBTAVEL
{
	public class SceneLoader : OBTAVEL.SceneManagement.SceneLoaderBase
	{
		public delegate void OnSceneLoadedDelegate(Scenes from, Scenes to);

		private static OnSceneLoadedDelegate onSceneLoaded;

		[System.Obsolete("Better use SceneManager.activeSceneChanged event instead")]
		public static event OnSceneLoadedDelegate OnSceneLoaded
		{
			// Subscribes to activeSceneChanged only when the first handler is added, so the static
			// hook exists only while someone is listening.
			add
			{
				if (onSceneLoaded == null)
				{
					UnityEngine.SceneManagement.SceneManager.activeSceneChanged += SceneLoadedReady;
				}

				onSceneLoaded += value;
			}
			remove
			{
				onSceneLoaded -= value;

				// Unhooks from activeSceneChanged once the last handler is removed, keeping this
				// in balance with the add accessor.
				if (onSceneLoaded == null)
				{
					UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= SceneLoadedReady;
				}
			}
		}

		[System.Obsolete("Better use SceneManager.activeSceneChanged event instead")]
		private static void SceneLoadedReady(
			UnityEngine.SceneManagement.Scene last,
			UnityEngine.SceneManagement.Scene next
		)
		{
			if (onSceneLoaded != null)
			{
				// A scene whose name matches no Scenes value is passed on as Scenes.None.
				onSceneLoaded(
					Utils.ToEnum(last.name, Scenes.None),
					Utils.ToEnum(next.name, Scenes.None));
			}
		}

		/// <summary>
		/// Возвращает текущую сцену
		/// </summary>
		/// <returns></returns>
		public static Scenes GetCurrentScene()
		{
			return Utils.ToEnum(SceneLoaderBase.GetCurrentSceneName(), Scenes.None);
		}

		/// <summary>
		/// Возвращает сцену, на которую в данный момент идёт переход
		/// </summary>
		/// <returns></returns>
		public static Scenes GetTargetScene()
		{
			return Utils.ToEnum(SceneLoaderBase.GetTargetSceneName(), Scenes.None);
		}

		public static void SetTargetScene(Scenes scene)
		{
			SceneLoaderBase.SetTargetScene(scene.ToString());
		}

		public static TransitionHandler SwitchToScene(
			Scenes target_scene,
			TransitionMethod transition_type = TransitionMethod.SYNC_UNLOAD,
			float fade_duration = -1,
			UnityEngine.SceneManagement.LoadSceneMode scene_load_mode = UnityEngine.SceneManagement.LoadSceneMode.Single
		)
		{
			// None is refused before the call reaches the base loader; callers then get null
			// instead of a TransitionHandler and must check for it.
			if (target_scene == Scenes.None)
			{
				UnityEngine.Debug.LogError("SceneLoader: Switch to None scene is impossible!");
				return null;
			}

			return SceneLoaderBase.SwitchToScene(target_scene.ToString(), transition_type, fade_duration, scene_load_mode);
		}

		/// <summary>
		/// Переопределение настроек баннера для следующей сцены
		/// </summary>
		/// <param name="visible"></param>
		/// <param name="pos"></param>
		public static void OverrideBannerSettings(
			bool? visible = null,
			AdPosition pos = AdPosition.Undefined,
			AdSize size = null
		)
		{
			OBTAVEL.ADS.SmallBannerLifecycle smallBannerLifecycle = ServiceFade.FindReceiver<OBTAVEL.ADS.SmallBannerLifecycle>();
			// If no SmallBannerLifecycle receiver has been registered, the override is skipped
			// without any message.
			if (smallBannerLifecycle != null)
			{
				smallBannerLifecycle.OverrideSettings(visible, pos, size);
			}
		}

		/// <summary>
		/// Переопределение настроек баннера для следующей сцены
		/// </summary>
		/// <param name="visible"></param>
		/// <param name="pos"></param>
		public static void OverrideNativeSettings(
			bool? visible = null,
			AdPosition pos = AdPosition.Undefined,
			AdSize size = null
		)
		{
			OBTAVEL.ADS.NativeBannerLifecycle nativeBannerLifecycle = ServiceFade.FindReceiver<OBTAVEL.ADS.NativeBannerLifecycle>();
			// Same lookup for the native banner; if no receiver has been registered, nothing
			// changes.
			if (nativeBannerLifecycle != null)
			{
				nativeBannerLifecycle.OverrideSettings(visible, pos, size);
			}
		}
		
	}
}
