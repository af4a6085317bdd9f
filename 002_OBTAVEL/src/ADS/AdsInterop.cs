/*
 * A static hub that joins game code to ad provider code through events. Requests such as
 * InitialiseAds, ShowBannerAd or RefreshNativeAd only raise an event for whichever provider
 * subscribed, and do nothing when none has. Provider callbacks for readiness and the full-screen
 * ad lifecycle are queued through NextFrameCall.Add. The queued handlers update the public flags,
 * raise the matching events and tell ExternalLinksManager whether a full-screen ad covers the
 * screen. The per-network availability methods at the end raise their events at once instead.
 */
using System;
using UnityEngine;

namespace OBTAVEL.ADS {
    public class AdsInterop{
        /// <summary>
        /// Raised when the deferred ready call runs, after ads_ready is already true.
        /// </summary>
        public static event Action OnAdsReady;

        /// <summary>
        /// Initialise all ads providers
        /// </summary>
        public static event Action<bool, bool, bool, bool> OnInitialiseAds;

        /// <summary>
        /// Show interstitial
        /// </summary>
        public static event Action<bool> OnShowInterstitialAd;

        /// <summary>
        /// Show rewarded
        /// </summary>
        public static event Action<bool> OnShowRewarded;

        /// <summary>
        /// Show banner
        /// </summary>
        public static event Action<bool> OnShowBannerAd;

        /// <summary>
        /// Show native
        /// </summary>
        public static event Action<bool> OnShowNativeAd;

        /// <summary>
        /// Hide banner
        /// </summary>
        public static event Action OnHideBannerAd;

        /// <summary>
        /// Hide native
        /// </summary>
        public static event Action OnHideNativeAd;

        public static event Action<AdPosition, AdSize> OnRefreshBannerAd;

        public static event Action<AdPosition, AdSize> OnRefreshNativeAd;

        public static event Action OnDisableAds;

        public static event Action OnEnableAds;

        public static event Action OnInterstitialShown;

        public static event Action OnInterstitialClosed;

        public static event Action OnRewardedShown;

        public static event Action OnRewardedCompleted;

        public static event Action OnRewardedClosed;

        /// <summary>
        /// These availability events carry a network name and a flag. Their raise methods call
        /// subscribers directly on the calling thread, with no deferral.
        /// </summary>
        public static event Action<string, bool> OnBannerEvent;

        public static event Action<string, bool> OnInterstitialEvent;

        public static event Action<string, bool> OnRewardedEvent;

        public static event Action<string, bool> OnNativeEvent;

        /// <summary>
        /// These flags are public and writable from anywhere. ads_ready is set here but never
        /// cleared. The two shown flags stay true from the shown callback until the closed callback
        /// is processed.
        /// </summary>
        public static bool ads_ready = false;

        public static bool interstitial_shown = false;

        public static bool rewarded_shown = false;

        /// <summary>
        /// The four flags pass to every subscriber in this order. With no subscriber, nothing is
        /// initialised.
        /// </summary>
        public static void InitialiseAds(bool ads_enabled, bool children_tagged, bool for_families, bool non_personalized) {
            if (OnInitialiseAds != null)
                OnInitialiseAds (ads_enabled, children_tagged, for_families, non_personalized);
        }

        public static void ShowBannerAd(bool show_home_ads = false)
        {
            if (OnShowBannerAd != null)
                OnShowBannerAd(show_home_ads);
        }

        public static void HideBannerAd()
        {
            if (OnHideBannerAd != null)
                OnHideBannerAd();
        }

        public static void RefreshBannerAd(AdPosition ad_pos, AdSize ad_size)
        {
            if(OnRefreshBannerAd!=null)
                OnRefreshBannerAd(ad_pos,ad_size);
        }

        public static void ShowNativeAd(bool show_home_ads = false)
        {
            if (OnShowNativeAd != null)
                OnShowNativeAd(show_home_ads);
        }

        public static void HideNativeAd()
        {
            if (OnHideNativeAd != null)
                OnHideNativeAd();
        }

        public static void RefreshNativeAd(AdPosition ad_pos, AdSize ad_size)
        {
            if (OnRefreshNativeAd != null)
                OnRefreshNativeAd(ad_pos, ad_size);
        }

        /// <summary>
        /// True only means a subscriber existed and was called, not that an ad was or will be
        /// displayed.
        /// </summary>
        public static bool ShowInterstitialAd(bool show_home_ads = false) {
            if (OnShowInterstitialAd != null) {
				OnShowInterstitialAd (show_home_ads);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same rule as ShowInterstitialAd: the result reports only whether a handler was
        /// subscribed.
        /// </summary>
        public static bool ShowRewarded(bool show_home_ads = false)
        {
            if (OnShowRewarded != null)
            {
                OnShowRewarded(show_home_ads);
                return true;
            }

            return false;
        }

        public static void DisableAds() {
            if (OnDisableAds != null)
                OnDisableAds();
        }

        public static void EnableAds() {
            if (OnEnableAds != null)
                OnEnableAds();
        }

        /// <summary>
        /// Deferred, so ads_ready still reads false right after this returns, until the queued call
        /// runs.
        /// </summary>
        public static void AdsReady(){
			NextFrameCall.Add (AdsReadyMainThread);
		}

		private static void AdsReadyMainThread(){
			ads_ready = true;

			if (OnAdsReady!=null)
				OnAdsReady ();
		}

		public static void InterstitialShown(){
			NextFrameCall.Add (InterstitialShownMainThread);
		}

		private static void InterstitialShownMainThread(){
            // Set before subscribers run, so their handlers already see the ad as shown.
            interstitial_shown = true;

			if (OnInterstitialShown != null)
				OnInterstitialShown ();

			ExternalLinksManager.FullScreenAdVisible (true);
		}

		public static void InterstitialClosed(){
			NextFrameCall.Add (InterstitialClosedMainThread);
		}

		private static void InterstitialClosedMainThread(){
			// Closing runs in reverse order. Handlers still see interstitial_shown as true, and
			// the flag clears only after ExternalLinksManager hears that the ad is gone.
			if (OnInterstitialClosed != null)
				OnInterstitialClosed ();

			ExternalLinksManager.FullScreenAdVisible (false);
            interstitial_shown = false;
        }

		public static void RewardedShown(){
			NextFrameCall.Add (RewardedShownMainThread);
		}

		private static void RewardedShownMainThread(){
            rewarded_shown = true;

			if (OnRewardedShown != null)
				OnRewardedShown ();

			ExternalLinksManager.FullScreenAdVisible (true);
		}

		public static void RewardedCompleted(){
			NextFrameCall.Add (RewardedCompletedMainThread);
		}

		/// <summary>
		/// Completion touches neither rewarded_shown nor ExternalLinksManager; the rewarded ad
		/// still counts as shown until RewardedClosed is processed.
		/// </summary>
		private static void RewardedCompletedMainThread(){
			if (OnRewardedCompleted != null)
				OnRewardedCompleted ();
		}

		public static void RewardedClosed(){
			NextFrameCall.Add (RewardedClosedMainThread);
		}

		private static void RewardedClosedMainThread(){
			if (OnRewardedClosed != null)
				OnRewardedClosed ();

			ExternalLinksManager.FullScreenAdVisible (false);
            rewarded_shown = false;
        }

		public static void BannerEvent(string net, bool available){
			if (OnBannerEvent != null)
				OnBannerEvent (net, available);
		}

		public static void NativeEvent(string net, bool available){
			if (OnNativeEvent != null)
				OnNativeEvent (net, available);
		}

		public static void RewardedEvent(string net, bool available){
			if (OnRewardedEvent != null)
				OnRewardedEvent (net, available);
		}

		public static void InterstitialEvent(string net, bool available){
			if (OnInterstitialEvent != null)
				OnInterstitialEvent (net, available);
		}
	}
}
