/*
 * Base for UI buttons. Awake sends the Button's clicks to the abstract OnButtonClick, makes any
 * Animator run on unscaled time, and centers the pivot when center_pivot is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{

[RequireComponent( typeof( Button ) )]
public abstract class ButtonClickHandler : MonoBehaviour
{
	public bool center_pivot = true;
	protected Button button;
	protected RectTransform rectTransform;

	protected virtual void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		button = GetComponent<Button>();
		button.onClick.AddListener( OnButtonClick );
		Animator animator = GetComponent<Animator>();
		// Unscaled time keeps button animations playing while Time.timeScale is zero.
		if (animator) animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		if (center_pivot) RectTransformUtils.CenterPivot( rectTransform );
	}

	protected abstract void OnButtonClick();
}

}
