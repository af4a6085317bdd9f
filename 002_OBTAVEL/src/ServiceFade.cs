/*
 * Single full-screen fade overlay plus a static registry of fade receivers. FadeScreen hands the
 * fade to the agent when CheckUIAgent accepts the FadeScreen prefab path. Otherwise it raises the
 * matching receiver event and runs the callback at once. The agent's children serve as the loading
 * UI that ShowLoadingUI and HideLoadingUI switch. Alpha near 1 means the screen is dark, and alpha
 * near 0 means it is fully visible.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;

namespace OBTAVEL
{
[RequireComponent( typeof( Graphic ) )]
[RequireComponent( typeof( CanvasGroup ) )]
public abstract class ServiceFade : AgentObject<ServiceFade>
{
	protected const string prefab_path = "FadeScreen";
	private static List<IFadeCallbackReceiver> fade_receivers = new List<IFadeCallbackReceiver>();

	private CanvasGroup fade_group;
	private GameObject[] children;
	private Graphic background;
	private Color default_color;
	private Coroutine action;

	protected void Awake()
	{
		// A second instance removes only this component and keeps the first agent.
		if (agent) {
			Destroy( this );
			return;
		}
		agent = this;
		children = new GameObject[transform.childCount];
		for (int i = 0; i < children.Length; i++) {
			children[i] = transform.GetChild( i ).gameObject;
		}
		fade_group = GetComponent<CanvasGroup>();
		background = GetComponent<Graphic>();
		default_color = background.color;
		gameObject.SetActive( false );
	}

	public static void CallEventBeganToGetDark()
	{
		for (int i = 0; i < fade_receivers.Count; i++) {
			fade_receivers[i].OnScreenBeganToGetDark();
		}
	}

	public static void CallEventBecameFullyVisible()
	{
		for (int i = 0; i < fade_receivers.Count; i++) {
			fade_receivers[i].OnScreenBecameFullyVisible();
		}
	}

	public static void AddReceiver( IFadeCallbackReceiver receiver )
	{
		if (!fade_receivers.Contains( receiver )) {
			fade_receivers.Add( receiver );
		}
	}

	public static void RemoveReceiver( IFadeCallbackReceiver receiver )
	{
		fade_receivers.Remove( receiver );
	}

	public static void RemoveReceiver<T>() where T: IFadeCallbackReceiver
	{
		// Iterates backwards so that removals do not skip entries.
		for (int i = fade_receivers.Count - 1; i >= 0; i--) {
			if (fade_receivers[i] is T) {
				fade_receivers.RemoveAt( i );
			}
		}
	}

	public static T FindReceiver<T>() where T: IFadeCallbackReceiver
	{
		for (int i = 0; i < fade_receivers.Count; i++) {
			if (fade_receivers[i] is T) {
				return (T)fade_receivers[i];
			}
		}
		// No match gives default, which is null for reference types.
		return default( T );
	}

	public static void FadeScreen( float target_alpha, float duration, Action callback = null )
	{
		FadeScreen( target_alpha, duration, callback, Color.clear );
	}

	public static void FadeScreen( float target_alpha, float duration, Action callback, Color background_color )
	{
		if (CheckUIAgent( prefab_path )) {
			agent.FadeAction( target_alpha, duration, callback, background_color );
		}
		else {
			if (target_alpha > .99f) {
				CallEventBeganToGetDark();
			}
			else if (target_alpha < .1f) {
				CallEventBecameFullyVisible();
			}
			if (callback != null) {
				callback();
			}
		}
	}

	public static void SceneTransition( bool open, Action callback, float fade_time )
	{
		FadeScreen( open ? 0.0f : 1.0f, fade_time, callback );
	}

	[Obsolete( "Now use extension method for CanvasGroup.FadeAction", true )]
	public static void SceneTransition( bool open, Action callback, CanvasGroup fade_group, float fade_time )
	{
	}

	protected void FadeAction( float target_alpha, float duration, Action callback, Color background_color )
	{
		// Color.clear stands for the background color captured in Awake.
		background.color = (background_color == Color.clear) ? default_color : background_color;
		// Darkening is announced immediately, while becoming visible is appended to the callback,
		// so receivers hear of it only after the fade ends.
		if (target_alpha > .9f) {
			CallEventBeganToGetDark();
		}
		else if (target_alpha < .1f) {
			callback += CallEventBecameFullyVisible;
		}
		// Any running fade is stopped first, so only one coroutine drives the alpha.
		CoroutineHandler.Stop( action );
		if (Mathf.Approximately( duration, 0f )) {
			// With zero duration the alpha is set at once. Only values near 0 or 1 deactivate or
			// activate the object, so a value like 0.5 keeps the current active state.
			if (target_alpha < .01f) {
				fade_group.gameObject.SetActive( false );
			}
			else if (target_alpha > .99f) {
				fade_group.gameObject.SetActive( true );
			}
			fade_group.alpha = target_alpha;
			if (callback != null) {
				callback();
			}
		}
		else {
			action = CoroutineHandler.Start( fade_group.FadeAction( target_alpha, duration, callback, true ) );
		}
	}

	public static void ShowLoadingUI()
	{
		if (CheckUIAgent( prefab_path )) {
			for (int i = 0; i < agent.children.Length; i++) {
				agent.children[i].SetActive( true );
			}
		}
	}

	public static void HideLoadingUI()
	{
		if (CheckUIAgent( prefab_path )) {
			for (int i = 0; i < agent.children.Length; i++) {
				agent.children[i].SetActive( false );
			}
		}
	}

	internal static void StopAction()
	{
		if (agent) {
			CoroutineHandler.Stop( agent.action );
		}
	}

}

}
