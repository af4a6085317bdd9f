/*
 * Any pointer click on the object raises the static OnRateClicked event, if it has listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RateMePlugin
{
	public class RateButtonScript : MonoBehaviour, IPointerClickHandler
	{
		public static event System.Action OnRateClicked;

		public void OnPointerClick(PointerEventData eventData)
		{
			if(OnRateClicked != null) OnRateClicked();
		}
	}
}
