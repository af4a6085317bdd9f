/*
 * The game's ads manager. At the start it creates the ad provider (the game's IAdProvider class),
 * links it to AdsInterop both ways and initialises it with the ad ids of the settings. It shows and
 * hides the small and native banners and the interstitial through AdsInterop, and switches ads off
 * and on when the no-ads product is bought or refunded. Its events are AdsInterop's.
 */
using System;
using System.Collections.Generic;
using OBTAVEL.ADS;
using OBTAVEL.IAP;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Keeps the requested banner state (visible, position, size) apart from the provider, so it
	/// can be shown again when ads are switched back on or a banner finishes loading.
	/// </summary>
	public static class ManagerGoogle
	{
		/// <summary>
		/// Handlers attach straight to AdsInterop's events, which Connect feeds from the provider.
		/// </summary>
		public static event Action OnInterstitialShown { add { AdsInterop.OnInterstitialShown += value; } remove { AdsInterop.OnInterstitialShown -= value; } }
		public static event Action OnInterstitialClosed { add { AdsInterop.OnInterstitialClosed += value; } remove { AdsInterop.OnInterstitialClosed -= value; } }
		public static event Action OnRewardedShown { add { AdsInterop.OnRewardedShown += value; } remove { AdsInterop.OnRewardedShown -= value; } }
		public static event Action OnRewardedClosed { add { AdsInterop.OnRewardedClosed += value; } remove { AdsInterop.OnRewardedClosed -= value; } }
		/// <summary>
		/// Raised by DisableAdmob and EnableAdmob with the new state, after it has changed.
		/// </summary>
		public static event Action<bool> OnAdsEnabled;

		static IAdProvider provider;
		static bool interop_connected;
		static bool ads_enabled = true;
		static bool banner_visible;
		static bool interstitial_shown;
		static AdPosition ad_pos;
		static AdSize ad_size;

		[AwakeStatic]
		public static void StaticAwake()
		{
			// Marked first so that AwakeStatic does not run this class again.
			AwakeStatic.Done(typeof(ManagerGoogle));
			// Owning a no-ads product means the game starts with ads off.
			ads_enabled = !IsNoAdsPurchased();
			banner_visible = false;
			ad_pos = AdPosition.Bottom_Centered;
			ad_size = AdSize.Standard_banner_320x50;
			Type type = AwakeStatic.FindConcrete(typeof(IAdProvider));
			if (type == null) {
				Debug.LogWarning("ManagerGoogle: no ad provider found.");
				return;
			}
			provider = (IAdProvider)Activator.CreateInstance(type);
			// Connect must come before InitialiseAds, because its OnInitialiseAds handler is what
			// calls provider.Init with the ad ids.
			Connect();
			AdsInterop.InitialiseAds(ads_enabled, true, true, true);
		}

		static void Connect()
		{
			provider.OnMessageLogged += (message, error) => { if (error) Debug.LogWarning(message); };
			provider.OnBannerEvent += (net, available) => AdsInterop.BannerEvent(net.ToString(), available);
			provider.OnNativeEvent += (net, available) => AdsInterop.NativeEvent(net.ToString(), available);
			provider.OnInterstitialEvent += (net, available) => AdsInterop.InterstitialEvent(net.ToString(), available);
			provider.OnRewardedEvent += (net, available) => AdsInterop.RewardedEvent(net.ToString(), available);
			// A banner requested while none was loaded appears once the provider reports one
			// ready, unless it was hidden or ads were switched off in the meantime.
			provider.OnBannerReadyChanged += () => { if (banner_visible && ads_enabled && provider.IsBannerAdAvailable()) provider.ShowBannerAd(true); };
			provider.OnInterstitialShown += AdsInterop.InterstitialShown;
			provider.OnInterstitialClosed += AdsInterop.InterstitialClosed;
			provider.OnRewardedShown += AdsInterop.RewardedShown;
			provider.OnRewardedCompleted += AdsInterop.RewardedCompleted;
			provider.OnRewardedClosed += AdsInterop.RewardedClosed;
			// The provider's events are wired on every call, but AdsInterop's handlers are wired
			// only once. Those handlers read the static provider field, so they always reach the
			// current provider without firing twice.
			if (interop_connected)
				return;
			interop_connected = true;
			AdsInterop.OnInitialiseAds += (enabled, children, families, non_personalized) => provider.Init(enabled, children, families, non_personalized, GetAdIds());
			AdsInterop.OnShowBannerAd += home_ads => provider.ShowBannerAd(true);
			AdsInterop.OnHideBannerAd += () => provider.ShowBannerAd(false);
			AdsInterop.OnRefreshBannerAd += (pos, size) => provider.RefreshBannerAd(pos, size);
			AdsInterop.OnShowNativeAd += home_ads => provider.ShowNativeAd(true);
			AdsInterop.OnHideNativeAd += () => provider.ShowNativeAd(false);
			AdsInterop.OnRefreshNativeAd += (pos, size) => provider.RefreshNativeAd(pos, size);
			// Stores the provider's answer so that ShowInterstitial can return it.
			AdsInterop.OnShowInterstitialAd += home_ads => interstitial_shown = provider.ShowInterstitialAd();
			AdsInterop.OnShowRewarded += home_ads => provider.ShowRewardedAd();
			AdsInterop.OnDisableAds += () => provider.DisableAds();
			AdsInterop.OnEnableAds += () => provider.EnableAds();
		}

		// The settings list the ad ids in the order of ProviderParams.
		static Dictionary<string, string> GetAdIds()
		{
			var ids = new Dictionary<string, string>();
			string[] names = new ProviderParams();
			string[] values = OBTAVELSettings.settings.ads_ids ?? new string[0];
			// Pairs names and values by index up to the shorter array; with 3 names and 2 ids,
			// only indexes 0 and 1 are used. An empty name or id is skipped.
			for (int i = 0; i < values.Length && i < names.Length; i++)
				if (names[i].Length > 0 && !string.IsNullOrEmpty(values[i]))
					ids[names[i]] = values[i];
			return ids;
		}

		static bool IsNoAdsPurchased()
		{
			// A missing products list counts as no purchase.
			foreach (var product in OBTAVELSettings.settings.products_SKU ?? new ProductProperties[0])
				if (product.ads_related && BillingManagerBase.IsProductPurchased(product.product))
					return true;
			return false;
		}

		// Returns whether an interstitial was shown; its close comes as OnInterstitialClosed.
		public static bool ShowInterstitial(bool show_home_ads = false, bool force = false)
		{
			if (!ads_enabled || provider == null)
				return false;
			// Reset first so that a true left from an earlier show is not returned; the
			// OnShowInterstitialAd handler in Connect writes the new result.
			interstitial_shown = false;
			AdsInterop.ShowInterstitialAd(show_home_ads);
			return interstitial_shown;
		}

		public static void RefreshSmallBanner(AdPosition pos, AdSize size)
		{
			ad_pos = pos;
			ad_size = size;
			AdsInterop.RefreshBannerAd(pos, size);
		}

		public static void ShowSmallBanner(bool show_home_ads, AdPosition pos)
		{
			// Undefined keeps the current position; a different one refreshes the banner with the
			// current size.
			if (pos != AdPosition.Undefined && pos != ad_pos)
				RefreshSmallBanner(pos, ad_size);
			// Kept even while ads are off, so that EnableAdmob can show the banner again.
			banner_visible = true;
			if (ads_enabled)
				AdsInterop.ShowBannerAd(show_home_ads);
		}

		public static void HideSmallBanner(bool hide_home_ads)
		{
			banner_visible = false;
			AdsInterop.HideBannerAd();
		}

		public static void RefreshNativeBanner(AdPosition pos, AdSize size)
		{
			AdsInterop.RefreshNativeAd(pos, size);
		}

		public static void ShowNativeBanner(bool show_home_ads)
		{
			if (ads_enabled)
				AdsInterop.ShowNativeAd(show_home_ads);
		}

		public static void HideNativeBanner(bool hide_home_ads)
		{
			AdsInterop.HideNativeAd();
		}

		public static void DisableAdmob()
		{
			ads_enabled = false;
			AdsInterop.DisableAds();
			if (OnAdsEnabled != null)
				OnAdsEnabled(false);
		}

		public static void EnableAdmob()
		{
			ads_enabled = true;
			AdsInterop.EnableAds();
			// Shows again a banner that was wanted before the ads were switched off.
			if (banner_visible)
				AdsInterop.ShowBannerAd();
			if (OnAdsEnabled != null)
				OnAdsEnabled(true);
		}

		public static bool IsAdmobEnabled()
		{
			return ads_enabled;
		}

		// The banner's size on screen, zero while none is shown.
		public static Vector2 GetBannerSizeInPX()
		{
			if (!ads_enabled || !banner_visible || provider == null || !provider.IsBannerAdAvailable())
				return Vector2.zero;
			return ad_size.GetAdSizeForCurrentScreen();
		}

		public static AdPosition GetAdPos()
		{
			return ad_pos;
		}
	}
}
