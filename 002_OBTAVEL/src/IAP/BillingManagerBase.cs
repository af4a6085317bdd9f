/*
 * Runs in-app purchases through a pluggable IBillingProvider and records purchase state in
 * PlayerPrefs. Initialize stores the provider, subscribes to its callbacks and defers its Init
 * through NextFrameCall. Purchase and the lookup helpers resolve products against the SKU table in
 * OBTAVELSettings. The provider's success and cancellation callbacks resolve the SKU, save or
 * clear a per-product flag, toggle AdMob for ads-related products and then raise the public
 * events. Debug builds short-circuit Purchase straight to the success path.
 */
using System;

using UnityEngine;

namespace OBTAVEL.IAP {
	[Serializable]
	public struct ProductProperties {
		/// <summary>
		/// FormerlySerializedAs routes serialized data stored under the name product into this int
		/// field.
		/// </summary>
		[UnityEngine.Serialization.FormerlySerializedAs("product")]
		[SerializeField]
		int productObsolete;

		public string product;
		public string sku;
		public ProductType type;
		public bool ads_related;

		public const string admob_product_name = "SKU_ADMOB";
		public const string empty_product_name = "Empty";

		public ProductProperties(string name, string sku, ProductType type, bool ads_related) {
			this.product = name;
			this.sku = sku;
			this.type = type;
			// Marker value for the legacy field; a struct constructor must assign every field.
			this.productObsolete = -10;
			this.ads_related = ads_related;
		}

		/// <summary>
		/// Sentinel returned by failed lookups; callers compare product against empty_product_name.
		/// </summary>
		public static ProductProperties empty {
			get {
				return new ProductProperties(empty_product_name, string.Empty, ProductType.NonConsumable, false);
			}
		}

		public override string ToString() {
			return product + " - " + sku + " [" + type + "]";
		}
	}

	public class BillingManagerBase {

		public static PurchaseCallback OnPurchaseSucceded;
		public static PurchaseCallback OnPurchaseCanceled;
		public static Action OnPurchaseFailure;

		static IBillingProvider iap_provider;
		#region Prefs
		const string prefs_prefix = "BillingManager:";
		const string first_run_pref = prefs_prefix + "FirstRun";
		const string product_pref = prefs_prefix+"Product:";
		#endregion


		#region Nonstatic members

		public static ProductProperties[] Products_SKU {
			get {
				return OBTAVELSettings.settings.products_SKU;
			}
		}

		[Obsolete("Check this param in ProductProperties instead.", true)]
		public static string[] ads_related_products {
			get {
				return null;
			}
		}

		#endregion

		#region Properties Utils

		/// <summary>
		/// Linear scan by exact product name, where the first match wins; with no match it logs an
		/// error and returns the empty sentinel rather than null.
		/// </summary>
		public static ProductProperties GetPropertyByName(string product_name) {
			foreach (var pp in Products_SKU) {
				if (pp.product == product_name)
					return pp;
			}
			DebugLog("Purchase " + product_name + " failed - no identifier found", true);
			return ProductProperties.empty;
		}

		[Obsolete("Renamed to GetPropertyBySku().")]
		public static ProductProperties GetProperty(string sku_alias) {
			return GetPropertyBySku(sku_alias);
		}

		public static ProductProperties GetPropertyBySku(string sku_alias) {
			foreach (var pp in Products_SKU) {
				if (pp.sku.Equals(sku_alias))
					return pp;
			}
			DebugLog("Purchase " + sku_alias + " failed - no identifier found", true);
			return ProductProperties.empty;
		}

		public static ProductType GetProductType(string sku_alias) {
			return GetPropertyBySku(sku_alias).type;
		}

		#endregion

		#region BillingManagerBase Public Methods

		public static bool IsInitialized {
			get {
				return iap_provider != null && iap_provider.IsInitialized();
			}
		}

		public static void Initialize(IBillingProvider provider) {
			DebugLog("Initializing");
			if (provider != null) {
				iap_provider = provider;
				provider.OnMessageLogged += DebugLog;
				provider.OnPurchaseCancelled += PurchaseCancelled;
				provider.OnPurchaseFailure += PurchaseFailed;
				provider.OnPurchaseSucceded += PurchaseSucceded;
				provider.OnInitializationComplete += OnInitializationComplete;
				// Init runs on a later frame through NextFrameCall, after all callbacks are
				// subscribed.
				NextFrameCall.Add(InitProviderKeyDelay);
			}
		}

		static void InitProviderKeyDelay() {
			iap_provider.Init(OBTAVELSettings.settings.public_key);
		}

		static void OnInitializationComplete() {
			// Sets the first-run flag once, and only in the editor or when the target platform is
			// Android.
			if(Application.isEditor || EditorOBTAVELSettings.GetTargetPlatform() == RuntimePlatform.Android) {
				if(PlayerPrefs.HasKey(first_run_pref) == false) {
					PlayerPrefs.SetString(first_run_pref, "1");
				}
			}
		}

		public static void RestoreProducts() {
			if (iap_provider != null) {
				iap_provider.Restore();
			}
		}

		public static void Purchase(string product) {
			DebugLog("Trying to purchase " + product);

			var prop = GetPropertyByName(product);
			// Debug builds skip the provider and initialization checks and go straight to the
			// success path with the looked-up SKU.
			if (IsAllowFreePurchase()) {
				PurchaseSucceded(prop.sku);
				DebugLog("Purchase Succeed free only for Developer Build.");
				return;
			}

			if (IsInitialized) {
				// Unknown names resolve to the empty sentinel and are not sent to the provider,
				// though the attempt is still logged.
				if(!string.IsNullOrEmpty(prop.product) && prop.product != ProductProperties.empty_product_name) {
					iap_provider.Purchase(prop);
				}
				DebugLog("Purchase " + prop.ToString());
			} else {
				DebugLog(product + " purchase failed because there are no purchasing providers.", true);
			}
		}

		public static bool IsProductPurchased(string prod) {
			var key = GetProductPref(prod);

			// Missing keys default to 0, so a product that was never saved reads as not purchased.
			var result = PlayerPrefs.GetInt(key, 0) == 1;
			DebugLog("IsProductPurchased: " + key + " - " + result);
			return result;
		}

		public static bool IsSKUPurchased(string sku) {
			var prp = GetPropertyBySku(sku);
			return IsProductPurchased(prp.product);
		}
		
		
		static bool IsAllowFreePurchase() {
			return Debug.isDebugBuild;
		}

		#endregion

		#region BillingManagerBase Static Methods
		static void SavePurchaseState(string prod, bool is_purchased) {
			DebugLog("SavePurchaseState: " + prod + " - " + is_purchased);

			PlayerPrefs.SetInt(GetProductPref(prod), is_purchased ? 1 : 0);
			NextFrameCall.SavePrefs();
		}

		static string GetProductPref(string prod) {
			return product_pref + prod;
		}

		/// <summary>
		/// Returns false if any other ads-related product is still marked purchased, so cancelling
		/// one of two ad-removal products keeps AdMob disabled.
		/// </summary>
		static bool ShouldCancelAdmob(string product) {
			foreach (var p in Products_SKU) {
				if (p.ads_related && p.product != product && IsProductPurchased(p.product)) {
					return false;
				}
			}
			return true;
		}


		#region BillingManagerBase Callbacks

		static void PurchaseSucceded(string sku) {
			DebugLog("purchaseSuccededEvent: '" + sku + "'");

			var property = GetPropertyBySku(sku);
			// Unknown SKUs stop here without saving state or raising events.
			if (property.product == ProductProperties.empty_product_name) {
				return;
			}

			SavePurchaseState(property.product, true);

			if (property.ads_related) {
				ManagerGoogle.DisableAdmob();
			}

			if (OnPurchaseSucceded != null) {
				OnPurchaseSucceded(property);
			}
		}

		static void PurchaseCancelled(string sku) {
			var property = GetPropertyBySku(sku);
			if(property.product == ProductProperties.empty_product_name) {
				return;
			}

			var prod = property.product;
			DebugLog("purchaseCanceledEvent: '" + prod + "'");

			// Only a product currently marked purchased is cleared and reported; a cancel for an
			// unbought product does nothing further.
			if (IsProductPurchased(prod)) {
				DebugLog("purchaseCancellation: '" + prod + "' was purchased");
				SavePurchaseState(prod, false);

				if (property.ads_related && ShouldCancelAdmob(prod)) {
					ManagerGoogle.EnableAdmob();
				}

				if (OnPurchaseCanceled != null) {
					OnPurchaseCanceled(property);
				}
			}
		}

		static void PurchaseFailed() {
			if (OnPurchaseFailure != null) {
				OnPurchaseFailure();
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// Errors are always logged; other messages only when billing_manager_debug is set.
		/// </summary>
		static void DebugLog(string s, bool error = false) {
			string log = "BillingManager: " + s;
			if (error) {
				Debug.LogError(log);
			} else if(OBTAVELSettings.settings.billing_manager_debug) {
				Debug.Log(log);
			}
		}
	}
}
