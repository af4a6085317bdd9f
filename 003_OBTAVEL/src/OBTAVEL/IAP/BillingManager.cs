/*
 * Wraps the string-keyed BillingManagerBase API with overloads that take the Products enum, using
 * each enum value's name as the product key. It starts billing with a UnityIAPProvider when static
 * awake runs.
 */
using UnityEngine.Purchasing;

namespace OBTAVEL.IAP {
	public class BillingManager : BillingManagerBase {
		[AwakeStatic]
		public new static void StaticAwake() {
			AwakeStatic.Done(typeof(BillingManager));

			Initialize(new UnityIAPProvider());
		}

		public new static ProductProperties GetProperty(Products product) {
			return GetPropertyByName(product.ToString());
		}

		public static ProductType GetProductType(Products prod) {
			return GetProperty(prod).type;
		}

		public static string GetProductSku(Products prod) {
			return GetProperty(prod).sku;
		}

		public new static Products GetProduct(string sku_alias) {
			// Looks up the properties by SKU, then parses their product name back into the enum,
			// passing Products.Empty as the fallback value.
			return Utils.ToEnum(GetPropertyBySku(sku_alias).product, Products.Empty);
		}

		public new static void Purchase(Products product) {
			Purchase(product.ToString());
		}

		[System.Obsolete("Use Purchase(Products product) instead.")]
		public static void PurchaseSubscription(Products product) {
			Purchase(product);
		}

		/// <summary>
		/// Возвращает результат проверки покупки указанного продукта
		/// </summary>
		/// <param name="product"></param>
		/// <returns></returns>
		public static bool IsProductPurchased(Products prod) {
			return IsProductPurchased(prod.ToString());
		}
	}
}
