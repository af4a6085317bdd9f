/*
 * Shows a buy button for one product and hides it once the product is owned. Start hides it unless
 * the app runs in the editor or on mobile with the product not yet bought, and purchase success or
 * cancel events then hide or show it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Utils = OBTAVEL.Utils;
using UnityEngine.EventSystems;

namespace OBTAVEL.IAP {

	/// <summary>
	/// Добавьте к объекту Button для покупки товара по SKU
	/// </summary>
	[AddComponentMenu("UI/OBTAVEL/Purchase Button")]
	public class PurchaseButton : MonoBehaviour, IPointerClickHandler {

		public Products product = Products.SKU_ADMOB;

		void Start() {
			BillingManagerBase.OnPurchaseSucceded += OnPurchaseSucceded;
			BillingManagerBase.OnPurchaseCanceled += OnPurchaseCancelled;

			bool enabled = false;

			if(Application.isEditor || Application.isMobilePlatform) {
				enabled = !BillingManager.IsProductPurchased(product);
			}

			EnableButton(BillingManager.GetProperty(product), enabled);
		}

		void OnDestroy() {
			// Removing the handlers stops the static events from calling into a destroyed
			// component.
			BillingManagerBase.OnPurchaseSucceded -= OnPurchaseSucceded;
			BillingManagerBase.OnPurchaseCanceled -= OnPurchaseCancelled;
		}

		void OnPurchaseSucceded(ProductProperties prop) {
			EnableButton(prop, false);
		}

		void OnPurchaseCancelled(ProductProperties prop) {
			EnableButton(prop, true);
		}

		void EnableButton(ProductProperties prop, bool enable) {
			// Only a non-consumable item of this button's own product can hide or show the button;
			// events for other products and for consumables leave it unchanged.
			if(prop.product == product.ToString() && prop.type == ProductType.NonConsumable) {
				gameObject.SetActive(enable);
			}
		}

		public void OnPointerClick(PointerEventData eventData = null) {
			if(Application.isEditor || Application.isMobilePlatform) {
				BillingManagerBase.Purchase(product.ToString());
			}
		}
	}
}
