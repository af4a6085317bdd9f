/*
 * Base for modal panels that scale in and out over a blocker object, whose clicks close them.
 * ShowPannel records the state, blocks blocker clicks for a short window, and animates. It also
 * registers or unregisters the panel with ExternalLinksManager when contains_external_links is
 * set, and that manager can close the panel again through Show(false).
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace OBTAVEL
{
public abstract class DialoguePanel : MonoBehaviour, IExternalLink
{
	public bool contains_external_links;
	public RectTransform pannel;
	public GameObject blocker;
	public float anim_duration = 0.2f;
	public Ease easing = Ease.InCubic;

	protected bool pannel_shown;
	protected PointerClickHandler blocker_handler;
	/// <summary>
	/// Unscaled time before which blocker clicks are ignored. Each ShowPannel sets it anim_duration
	/// ahead, so a click during the animation cannot close the panel.
	/// </summary>
	private float timeAllowBlocker;

	protected void Awake()
	{
		blocker_handler = blocker.GetComponent<PointerClickHandler>();
		if (!blocker_handler) {
			blocker_handler = blocker.AddComponent<PointerClickHandler>();
		}
	}

	protected virtual void OnEnable()
	{
		// Every enable starts hidden, instantly and without a tween.
		ShowPannel( false, false );
		blocker_handler.click += BlockerClick;
	}

	protected virtual void OnDisable()
	{
		blocker_handler.click -= BlockerClick;
		if (this.pannel_shown) {
			this.DestroyLink();
		}
	}

	private void BlockerClick( UnityEngine.EventSystems.PointerEventData data )
	{
		if (timeAllowBlocker < Time.unscaledTime) {
			OnBlockerClick();
		}
	}

	protected virtual void OnBlockerClick()
	{
		ShowPannel( false, true );
	}

	protected virtual void ShowPannel( bool param, bool use_tween = true )
	{
		pannel_shown = param;
		timeAllowBlocker = Time.unscaledTime + anim_duration;
		AnimatePanel( param, use_tween );
		if (pannel_shown) {
			CreateLink();
		}
		else {
			DestroyLink();
		}
	}

	protected virtual void AnimatePanel( bool show, bool use_tween )
	{
		if (use_tween) {
			if (show) {
				// Objects are activated before the scale-up so it can be seen; on hide they are
				// deactivated only when the tween completes.
				ActivatePanelObjects( show );
			}
			// SetUpdate(true) runs the tween independent of Time.timeScale, so it also plays while
			// the game is paused.
			TweenParams tParams = new TweenParams().SetEase( this.easing ).SetUpdate( true );
			if (!show) {
				tParams.OnComplete( DeactivatePanelObjects );
			}
			TweenAnimation( show, tParams );
		}
		else {
			NoTweenAction( show );
			ActivatePanelObjects( show );
		}
	}

	protected virtual Tweener TweenAnimation( bool show, TweenParams tParams )
	{
		return pannel.DOScale( show ? 1 : 0, anim_duration ).SetAs( tParams );
	}

	protected virtual void NoTweenAction( bool show )
	{
		this.pannel.localScale = show ? Vector3.one : Vector3.zero;
	}

	protected virtual void ActivatePanelObjects( bool param )
	{
		this.pannel.gameObject.SetActive( param );
		blocker.SetActive( param );
	}

	protected void DeactivatePanelObjects()
	{
		this.ActivatePanelObjects( false );
	}

	#region IExternalLink

	public bool IsStatic { get { return false; } }

	void IExternalLinkView.Show( bool param ) {
		// Only hide requests act here: the panel closes instantly and its link is removed.
		// Show(true) is ignored.
		if (!param) {
			ShowPannel( false, false );
		}
	}

	public void CreateLink()
	{
		if (contains_external_links) {
			ExternalLinksManager.AddLink( this );
		}
	}

	public void DestroyLink()
	{
		if (contains_external_links) {
			ExternalLinksManager.DeleteLink( this );
		}
	}

	#endregion

}

}
