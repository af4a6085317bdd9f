/*
 * Blocker component that reports its state through static events shared by every instance:
 * enabling or disabling any blocker raises OnCanvasLocked with true or false, and a click on it
 * raises OnClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace OBTAVEL
{

public abstract class CanvasBlocker : MonoBehaviour, IPointerClickHandler
{
	public delegate void Callback( bool locked );
	public delegate void ActionCallback();

	public static event Callback OnCanvasLocked;
	public static event ActionCallback OnClick;

	protected void OnEnable()
	{
		if (OnCanvasLocked != null) {
			OnCanvasLocked( true );
		}
	}

	protected void OnDisable()
	{
		if (OnCanvasLocked != null) {
			OnCanvasLocked( false );
		}
	}

	public void OnPointerClick( PointerEventData eventData )
	{
		if (OnClick != null) {
			OnClick();
		}
	}

}

}
