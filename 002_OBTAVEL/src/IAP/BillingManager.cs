/*
 * Purchase product kinds with explicit stored values, plus the purchase callback delegate.
 */
using UnityEngine;

namespace OBTAVEL.IAP
{
    [System.Serializable]
    public enum ProductType : int{
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2
    }

    public delegate void PurchaseCallback(ProductProperties prop);
}
