/*
 * Component that forwards UI pointer clicks to subscribed callbacks while its own enabled flag is
 * on.
 */
namespace OBTAVEL {
	using System;
	using UnityEngine;
	using UnityEngine.EventSystems;

	[AddComponentMenu("")]
	public class PointerClickHandler : MonoBehaviour, IPointerClickHandler {

		public event Action<PointerEventData> click;

		bool isEnabled = true;

		/// <summary>
		/// Hides MonoBehaviour.enabled, so setting it through this type only gates click forwarding
		/// and leaves the component running.
		/// </summary>
		public bool enabled {
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
			if(isEnabled)
				Click(eventData);
		}

		/// <summary>
		/// Returns itself so subscriptions can be chained.
		/// </summary>
		public PointerClickHandler OnClick(Action<PointerEventData> click) {
			this.click += click;
			return this;
		}

		public virtual void Click(PointerEventData eventData) {
			if(click != null)
				click(eventData);
		}
	}
}
