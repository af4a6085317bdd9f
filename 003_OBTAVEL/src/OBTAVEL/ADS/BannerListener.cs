/*
 * Base class for components that must follow the ad banner's size and screen corner. On enable it
 * computes the layout once, then subscribes to the ads-enabled event and to the banner hide, show
 * and refresh events. Each of these ends in UpdateBannerPanel, which passes the banner size in
 * pixels and a screen anchor to the overridable BannerUpdated. Disabling removes the same
 * handlers, so an inactive object gets no updates.
 */
#region Using

using UnityEngine;
using OBTAVEL;

#endregion

namespace OBTAVEL.ADS
{
    /// <summary>
    /// Banner listener.
    /// </summary>
    public abstract class BannerListener : MonoBehaviour
    {
        /// <summary>
        /// The context menu entry lets the layout be recomputed from the Inspector without waiting
        /// for a banner event.
        /// </summary>
        [ContextMenu("UpdateBanner")]
        protected void UpdateBannerPanel()
        {
            BannerUpdated(ManagerGoogle.GetBannerSizeInPX(), GetAnchor(ManagerGoogle.GetAdPos()));
        }

        /// <summary>
        /// Empty by default; subclasses override it to react to the size and anchor.
        /// </summary>
        protected virtual void BannerUpdated(Vector2 sz, Vector2 anchor)
        {

        }

		protected virtual void OnEnable() 
        {
			// Runs before subscribing, so the layout is right even if no banner event follows.
			UpdateBannerPanel();
			ManagerGoogle.OnAdsEnabled += OnAdsEnabledChanged;
			AdsInterop.OnHideBannerAd += UpdateBannerPanel;
			AdsInterop.OnShowBannerAd += OnBannerShown;
			AdsInterop.OnRefreshBannerAd += OnBannerRefreshed;
		}

		protected virtual void OnDisable() 
        {
			ManagerGoogle.OnAdsEnabled -= OnAdsEnabledChanged;
			AdsInterop.OnHideBannerAd -= UpdateBannerPanel;
			AdsInterop.OnShowBannerAd -= OnBannerShown;
			AdsInterop.OnRefreshBannerAd -= OnBannerRefreshed;
		}

        private void OnAdsEnabledChanged(bool param)
        {
            UpdateBannerPanel();
        }

        private void OnBannerShown(bool param)
        {
            UpdateBannerPanel();
        }

        private void OnBannerRefreshed(AdPosition pos, AdSize size)
        {
            UpdateBannerPanel();
        }

        private Vector2 GetAnchor(AdPosition ad_position)
        {
            // Maps the position to screen fractions, 0 for left or bottom and 1 for right or top,
            // so Bottom_Right gives (1, 0). A position not listed keeps (0, 0), the bottom-left
            // corner.
            Vector2 res = Vector2.zero;
            switch (ad_position)
            {
                case AdPosition.Bottom_Centered:
                    res.y = 0;
                    res.x = 0.5f; 
                    break;
                case AdPosition.Top_Centered:
                    res.y = 1;
                    res.x = 0.5f; 
                    break;
                case AdPosition.Bottom_Left:
                    res.y = 0;
                    res.x = 0; 
                    break;
                case AdPosition.Bottom_Right:
                    res.y = 0;
                    res.x = 1; 
                    break;
                case AdPosition.Top_Left:
                    res.y = 1;
                    res.x = 0; 
                    break;
                case AdPosition.Top_Right:
                    res.y = 1;
                    res.x = 1; 
                    break;
                case AdPosition.Middle_Centered:
                    res.y = 0.5f;
                    res.x = 0.5f; 
                    break;
                case AdPosition.Middle_Left:
                    res.y = 0.5f;
                    res.x = 0; 
                    break;
                case AdPosition.Middle_Right:
                    res.y = 0.5f;
                    res.x = 1; 
                    break;
            }
            return res;
        }
    }
}
