/*
 * Pause panel driven by PauseManager. It shows whenever the game is paused, Escape toggles pause
 * when show_on_esc is set, a blocker click unpauses, and disabling the panel clears any pause.
 * SetSleepTimeout gets true while the panel is shown or when sleeplessScene.IsNotSleep holds for
 * the current scene.
 */
#pragma warning disable 108, 114

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using OBTAVEL.SceneManagement;

namespace OBTAVEL
{
public abstract class PausePanel : DialoguePanel
{
	public bool show_on_esc = true;
	/// <summary>
	/// True by default, so an application pause pauses the game only after
	/// IgnoreApplicationPause(false) is called.
	/// </summary>
	private bool ignore_application_pause = true;

	private SleeplessSceneBaseOffer sleeplessScene;

	protected void Start()
	{
		// Start runs after the first OnEnable, so the first ShowPannel leaves the sleep timeout
		// untouched.
		sleeplessScene = SceneLoaderBase.FindOffer<SleeplessSceneBaseOffer>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		ShowPannel( PauseManager.IsPaused(), true );
		PauseManager.OnPause += OnPause;
		if (show_on_esc) {
			KeyListener.AddKey( KeyCode.Escape, KeyListener_OnKeyPressed );
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		PauseManager.OnPause -= OnPause;
		if (PauseManager.IsPaused()) {
			PauseManager.SetPause( false );
		}
		if (show_on_esc) {
			KeyListener.OnKeyPressed -= KeyListener_OnKeyPressed;
		}
	}

	private void KeyListener_OnKeyPressed( KeyCode key )
	{
		if (key == KeyCode.Escape) {
			PauseManager.TogglePause();
		}
	}

	private void OnPause( bool pause )
	{
		ShowPannel( pause, true );
	}

	protected override void OnBlockerClick()
	{
		PauseManager.SetPause( false );
	}

	protected override void ShowPannel( bool param, bool use_tween = true )
	{
		base.ShowPannel( param, use_tween );
		if (sleeplessScene != null) {
			SleeplessSceneBaseOffer.SetSleepTimeout( param || sleeplessScene.IsNotSleep( SceneLoaderBase.GetCurrentSceneName() ) );
		}
	}

	protected void OnApplicationPause( bool pause )
	{
		if (!this.ignore_application_pause && pause) {
			PauseManager.SetPause( true );
		}
	}
	public void IgnoreApplicationPause( bool param )
	{
		this.ignore_application_pause = param;
	}

}

}
