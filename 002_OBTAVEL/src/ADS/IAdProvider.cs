using System;

namespace OBTAVEL.ADS
{
	// One ad network behind the ads manager: it loads and shows the banner, native, interstitial
	// and rewarded ads and reports what it has ready and what the player saw.
	public interface IAdProvider
	{
		event Action<AdNetwork, bool> OnBannerEvent;
		event Action<AdNetwork, bool> OnNativeEvent;
		event Action<AdNetwork, bool> OnInterstitialEvent;
		event Action<AdNetwork, bool> OnRewardedEvent;
		event Action<string, bool> OnMessageLogged;
		event Action OnBannerReadyChanged;
		event Action OnNativeReadyChanged;
		event Action OnInterstitialShown;
		event Action OnInterstitialClosed;
		event Action OnRewardedShown;
		event Action OnRewardedClosed;
		event Action OnRewardedCompleted;

		void Init(bool ads_enabled, bool children_tagged, bool for_families, bool non_personalized, object settings);
		AdNetwork GetNetworkType();
		string[] GetNecessaryParams();
		void SetRequestInterval(float interval);
		void DisableAds();
		void EnableAds();

		bool IsBannerAdAvailable();
		void ShowBannerAd(bool show);
		void RefreshBannerAd(AdPosition ad_pos, AdSize ad_size);
		bool IsNativeAdAvailable();
		void ShowNativeAd(bool show);
		void RefreshNativeAd(AdPosition ad_pos, AdSize ad_size);
		bool IsInterstitialAdAvailable();
		bool ShowInterstitialAd();
		bool IsRewardedAvailable();
		bool ShowRewardedAd();
	}
}
