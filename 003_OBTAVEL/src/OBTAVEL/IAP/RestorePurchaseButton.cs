namespace OBTAVEL.IAP {
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	/// <summary>
	/// Добавьте к объекту Button для восстановление списка покупок для данного аккаунта
	/// </summary>
	[AddComponentMenu("UI/OBTAVEL/Restore iOS Purchase Button")]
	public class RestorePurchaseButton : MonoBehaviour, IPointerClickHandler {
		void Start() {
			if(Application.platform != RuntimePlatform.IPhonePlayer) {
				gameObject.SetActive(false);
			}
		}

		public void OnPointerClick(PointerEventData eventData = null) {
			BillingManagerBase.RestoreProducts();
		}
	}
}
