/*
 * Base for toggles. Awake sends the Toggle's value changes to the abstract OnValueChanged, runs
 * any Animator on unscaled time, and centers the pivot when center_pivot is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL {

[RequireComponent( typeof( Toggle ) )]
public abstract class ToggleButton : MonoBehaviour {
	public bool center_pivot = true;
	protected Toggle toggle;
	protected RectTransform rectTransform;

	protected virtual void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		toggle = GetComponent<Toggle>();
		toggle.onValueChanged.AddListener( OnValueChanged );
		Animator animator = GetComponent<Animator>();
		if (animator != null) animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		if (center_pivot) RectTransformUtils.CenterPivot( rectTransform );
	}

	protected void SetToggle( bool param )
	{
		// Changing isOn raises onValueChanged, so OnValueChanged runs just as it does for a user
		// click.
		toggle.isOn = param;
	}

	protected abstract void OnValueChanged( bool val );
}

}
