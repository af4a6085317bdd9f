namespace OBTAVEL.IAP {
	using UnityEngine;
	using System;
	using UnityEngine.Purchasing;
	using UnityEngine.Purchasing.Extension;

	/// <summary>
	/// Провайдер для покупок на Unity IAP Service
	/// Для Android включает в себя параметры для работы с OpenIAB
	/// </summary>
	public class UnityIAPProvider : IBillingProvider, IStoreListener {
		public event Action<string> OnPurchaseSucceded;
		public event Action<string> OnPurchaseCancelled;
		public event Action OnPurchaseFailure;
		public event Action OnInitializationComplete;
		public event Action<string, bool> OnMessageLogged;

		private static IStoreController m_StoreController;          // The Unity Purchasing system.
		private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

		public bool IsInitialized() {
			return (m_StoreController != null && m_StoreExtensionProvider != null);
		}

		//------------------------------------------------------------------
		private void DebugLog(string s, bool error = false) {
			if (OnMessageLogged != null) {
				OnMessageLogged(s, error);
			}
		}

		/// <summary>
		/// Инициализация подключения к Unity Billing
		/// вызывамый метод прилагается к каждому событию onInitializationComplete 
		/// </summary>
		public void Init(string public_key) {
			InitializePurchasing();
		}

		/// <summary>
		/// Совершает покупку указанного SKU продукта
		/// </summary>
		/// <param name="prod"></param>
		public void Purchase(ProductProperties prod) {
			string sku = prod.sku;

			DebugLog("Trying to purchase " + sku);
			BuyProductID(sku);
		}

		/// <summary>
		/// Для android сравнивает базу покупок с базой получений подписок
		/// для ios совершается полное восстановление покупок
		/// </summary>
		public void Restore() {
			RestoreProducts();
		}

		//------------------------------------------------------------------
		private void PurchaseSucceded(string sku) {
			if (OnPurchaseSucceded != null) {
				OnPurchaseSucceded(sku);
			}
		}

		//------------------------------------------------------------------
		private void PurchaseCancelled(string sku) {
			if (OnPurchaseCancelled != null) {
				OnPurchaseCancelled(sku);
			}
		}

		//------------------------------------------------------------------
		private void PurchaseFailed() {
			if (OnPurchaseFailure != null) {
				OnPurchaseFailure();
			}
		}

		private UnityEngine.Purchasing.ProductType ConvertType(OBTAVEL.IAP.ProductType type) {
			return (UnityEngine.Purchasing.ProductType)type;
		}


		//------------------------------------------------------------------
		// Инициализирует Unity IAP и добавляет заранее определённые продукты
		private void InitializePurchasing() {
			if (!IsInitialized()) {
				// Create a builder, first passing in a suite of Unity provided stores.
				ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
				ProductProperties[] products = BillingManager.Products_SKU;

				DebugLog("Products enqueued: " + Utils.ConvertToString(products));

				for (int i = 0; i < products.Length; i++) {
					
					string sku = products[i].sku;
					ProductType type = products[i].type;

					DebugLog("Adding product " + sku + " as " + type);
					builder.AddProduct(sku, ConvertType(type));
				}

				UnityPurchasing.Initialize(this, builder);
			}
		}


		//------------------------------------------------------------------
		private void BuyProductID(string productId) {
			if (IsInitialized()) {
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = m_StoreController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase) {
					DebugLog(string.Format("Purchasing product asynchronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					m_StoreController.InitiatePurchase(product);
				} else {
					DebugLog("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase", true);
				}
			} else {
				// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
				// retrying initialization.
				DebugLog("BuyProductID FAIL. Not initialized.", true);
			}
		}

		// Ручное восстановление покупок, чаще всего вызывается по кнопке
		public void RestoreProducts() {
			// If Purchasing has not yet been set up ...
			if (!IsInitialized()) {
				// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
				DebugLog("RestorePurchases FAIL. Not initialized.", true);
				return;
			}

			// If we are running on an Apple device ... 
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer) {
				// ... begin restoring purchases
				DebugLog("RestorePurchases started ...");

				// Fetch the Apple store-specific subsystem.
				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions((result) => {
					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
					DebugLog("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			} else {
				// We are not running on an Apple device. No work is necessary to restore purchases.
				DebugLog("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, true);
			}
		}

		//  
		// --- IStoreListener
		//
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
			// Purchasing has succeeded initializing. Collect our Purchasing references.
			DebugLog("OnInitialized: PASS");

			// Overall Purchasing system, configured with products for this application.
			m_StoreController = controller;
			// Store specific subsystem, for accessing device-specific store features.
			m_StoreExtensionProvider = extensions;

			if (OnInitializationComplete != null) {
				OnInitializationComplete();
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error) {
			// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
			DebugLog("OnInitializeFailed InitializationFailureReason:" + error, true);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
			PurchaseSucceded(args.purchasedProduct.definition.id);

			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
			// saving purchased products to the cloud, and when that save is delayed. 
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
			// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
			// this reason with the user.
			DebugLog(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}"
								, product.definition.storeSpecificId, failureReason), true);

			PurchaseFailed();
		}

		// Для проверки оформления подписки при использовании чисто Unity
		private class GooglePurchaseData {
			public string inAppPurchaseData;
			public string inAppDataSignature;
			public GooglePurchaseJson json;

			[System.Serializable]
			public struct GooglePurchaseJson {
				public string autoRenewing;
				public string orderId;
				public string packageName;
				public string productId;
				public string purchaseTime;
				public string purchaseState;
				public string developerPayload;
				public string purchaseToken;
			}

			[System.Serializable]
			private struct GooglePurchaseReceipt {
				public string Payload;
			}

			[System.Serializable]
			private struct GooglePurchasePayload {
				public string json;
				public string signature;
			}

			public GooglePurchaseData(string receipt) {
				// Parse receipt
				try {
					GooglePurchaseReceipt r = JsonUtility.FromJson<GooglePurchaseReceipt>(receipt);
					GooglePurchasePayload p = JsonUtility.FromJson<GooglePurchasePayload>(r.Payload);
					GooglePurchaseJson j = JsonUtility.FromJson<GooglePurchaseJson>(p.json);

					this.inAppPurchaseData = p.json;
					this.inAppDataSignature = p.signature;
					this.json = j;
				} catch {
					Debug.LogWarning("Could not parse receipt: " + receipt);
					this.inAppPurchaseData = string.Empty;
					this.inAppDataSignature = string.Empty;
				}
			}

			public string ToString() {
				return ("productId: " + json.productId
						+ "\npurchaseState: " + json.purchaseState
						+ "\nautoRenewing:  " + json.autoRenewing
						+ "\npurchaseTime:  " + json.purchaseTime
						+ "\npackageName:  " + json.packageName
						);
			}

			public bool IsPurchased() {
				// From: https://developer.android.com/reference/com/android/vending/billing/InAppBillingService.html#getPurchases(int, java.lang.String, java.lang.String, java.lang.String)
				// INAPP_PURCHASE_DATA:
				// String in JSON format that contains details about the purchase order.
				// INAPP_DATA_SIGNATURE:
				// String containing the signature of the purchase data that was signed with the private key of the developer.
				// The data signature uses the RSASSA-PKCS1-v1_5 scheme.

				int purchaseState = -1;
				return !String.IsNullOrEmpty(inAppPurchaseData)
					&& !String.IsNullOrEmpty(inAppDataSignature)
					&& int.TryParse(json.purchaseState, out purchaseState)
					&& purchaseState == 0; // purchased
			}
		}
	}
}
