/*
 * Shows a remove-ads purchase button while ads are enabled and hides it while they are off,
 * following ManagerGoogle.OnAdsEnabled. Outside the editor and mobile platforms the button stays
 * hidden and clicks do nothing.
 */
#region Using directives

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using OBTAVEL;

#endregion

namespace OBTAVEL.IAP
{
    /// <summary>
    /// Button object that shows only in not bought No Ads product mode.
    /// </summary>
    [AddComponentMenu("UI/OBTAVEL/Purchase Ads Button")]
    public class PurchaseAdsButton : MonoBehaviour, IPointerClickHandler
	{
        private void Start()
        {
            // Subscribed before the first hide, so the handler still fires while the object is
            // inactive and can show it again.
            ManagerGoogle.OnAdsEnabled += EnableButton;
            bool enabled = false;

            if (Application.isEditor || Application.isMobilePlatform)
            {
                enabled = ManagerGoogle.IsAdmobEnabled();
            }

            EnableButton(enabled);
        }

        private void OnDestroy()
        {
            ManagerGoogle.OnAdsEnabled -= EnableButton;
        }

        private void EnableButton(bool enabled)
        {
            gameObject.SetActive(enabled);
        }

        public void OnPointerClick(PointerEventData eventData = null)
        {
            if(Application.isEditor || Application.isMobilePlatform)
            {
                // The product id sent to the billing manager.
                BillingManagerBase.Purchase("SKU_ADMOB");
            }
        }
    }
}
