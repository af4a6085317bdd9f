/*
 * Any pointer click on the object raises the static OnClose event, if it has listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RateMePlugin
{
	public class CloseButton : MonoBehaviour, IPointerClickHandler
	{
		public static event System.Action OnClose;

		public void OnPointerClick(PointerEventData eventData)
		{
			if(OnClose != null) OnClose();
		}
	}
}
