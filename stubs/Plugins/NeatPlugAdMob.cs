// Stand-in for the NeatPlug AdMob plug-in: ads load at once without network, showing one is a log line, an interstitial closes after 2 s.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdmobAd
{
	public enum BannerAdType { Universal_SmartBanner, Universal_Banner_320x50, Tablets_IAB_MRect_300x250, Tablets_IAB_Banner_468x60, Tablets_IAB_LeaderBoard_728x90, Tablets_IAB_SkyScraper_160x600 }
	public enum AdLayout { Top_Centered, Top_Left, Top_Right, Bottom_Centered, Bottom_Left, Bottom_Right, Middle_Centered, Middle_Left, Middle_Right }
	public enum TagForChildrenDirectedTreatment { Yes, No }

	static AdmobAd s_Instance;
	PluginRunner runner;
	bool bannerLoaded, bannerShown, interstitialLoaded, interstitialShown;
	const float InterstitialSeconds = 2f;

	// A new engine run (EngineHost.Reset destroys the runner) starts with a fresh plug-in.
	public static AdmobAd Instance()
	{
		if (s_Instance == null || s_Instance.runner == null) s_Instance = new AdmobAd { runner = PluginRunner.Instance };
		return s_Instance;
	}

	/// <summary>
	/// Empty body: the ad unit IDs are ignored and no connection is made, and the loads below
	/// succeed at once.
	/// </summary>
	public void Init(string bannerAdUnitId, string interstitialAdUnitId) { }

	public Vector2 GetAdSizeInPixels(BannerAdType type)
	{
		float scale = Screen.dpi / 160f;
		switch (type)
		{
			case BannerAdType.Universal_SmartBanner: return new Vector2(Screen.width, Mathf.Round((Screen.height / scale <= 400f ? 32f : Screen.height / scale <= 720f ? 50f : 90f) * scale));
			case BannerAdType.Tablets_IAB_MRect_300x250: return new Vector2(300f, 250f) * scale;
			case BannerAdType.Tablets_IAB_Banner_468x60: return new Vector2(468f, 60f) * scale;
			case BannerAdType.Tablets_IAB_LeaderBoard_728x90: return new Vector2(728f, 90f) * scale;
			case BannerAdType.Tablets_IAB_SkyScraper_160x600: return new Vector2(160f, 600f) * scale;
			default: return new Vector2(320f, 50f) * scale;
		}
	}

	public void LoadBannerAd(BannerAdType adType, AdLayout layout, Vector2 offset, bool hide, Dictionary<string, string> extras, TagForChildrenDirectedTreatment tagForChildrenDirectedTreatment) => LoadBanner(hide);
	public void LoadBannerAd(BannerAdType adType, int top, int left, bool hide, Dictionary<string, string> extras, TagForChildrenDirectedTreatment tagForChildrenDirectedTreatment) => LoadBanner(hide);

	void LoadBanner(bool hide)
	{
		bannerLoaded = true;
		AdmobAdAgent.Raise("OnReceiveAd");
		if (!hide) ShowBannerAd();
	}

	public void ShowBannerAd()
	{
		if (!bannerLoaded || bannerShown) return;
		bannerShown = true;
		EngineHost.Print("[ad] banner shown");
		AdmobAdAgent.Raise("OnAdShown");
	}

	public void HideBannerAd()
	{
		if (!bannerShown) return;
		bannerShown = false;
		EngineHost.Print("[ad] banner hidden");
		AdmobAdAgent.Raise("OnAdHidden");
	}

	/// <summary>
	/// Empty body: this stub keeps no banner layout, so nothing moves.
	/// </summary>
	public void RepositionBannerAd(AdLayout layout) { }

	public void LoadInterstitialAd(bool hide, Dictionary<string, string> extras, TagForChildrenDirectedTreatment tagForChildrenDirectedTreatment)
	{
		interstitialLoaded = true;
		AdmobAdAgent.Raise("OnReceiveAdInterstitial");
		if (!hide) ShowInterstitialAd();
	}

	public void ShowInterstitialAd()
	{
		if (!interstitialLoaded || interstitialShown) return;
		interstitialLoaded = false;
		interstitialShown = true;
		EngineHost.Print("[ad] interstitial shown");
		AdmobAdAgent.Raise("OnPresentScreenInterstitial");
		PluginRunner.Later(InterstitialSeconds, () =>
		{
			if (s_Instance != this) return;
			interstitialShown = false;
			EngineHost.Print("[ad] interstitial closed");
			AdmobAdAgent.Raise("OnDismissScreenInterstitial");
		});
	}
}

public class AdmobAdAgent : MonoBehaviour
{
	public enum AdLayout { Top_Centered, Top_Left, Top_Right, Bottom_Centered, Bottom_Left, Bottom_Right, Middle_Centered, Middle_Left, Middle_Right }

	static AdmobAdAgent() { EngineHost.OnReset += ResetEvents; }

	public static event Action OnReceiveAd, OnReceiveAdInterstitial, OnPresentScreenInterstitial, OnDismissScreenInterstitial, OnAdShown, OnAdHidden, OnLeaveApplicationInterstitial, OnLeaveApplication;
	public static event Action<string> OnFailedToReceiveAd, OnFailedToReceiveAdInterstitial;

	/// <summary>
	/// Only the load, show, hide, present and dismiss events are ever raised in this stub; the
	/// failure and leave-application events never fire, so no load fails here.
	/// </summary>
	internal static void Raise(string e)
	{
		switch (e)
		{
			case nameof(OnReceiveAd): OnReceiveAd?.Invoke(); break;
			case nameof(OnAdShown): OnAdShown?.Invoke(); break;
			case nameof(OnAdHidden): OnAdHidden?.Invoke(); break;
			case nameof(OnReceiveAdInterstitial): OnReceiveAdInterstitial?.Invoke(); break;
			case nameof(OnPresentScreenInterstitial): OnPresentScreenInterstitial?.Invoke(); break;
			case nameof(OnDismissScreenInterstitial): OnDismissScreenInterstitial?.Invoke(); break;
		}
	}

	internal static void ResetEvents()
	{
		OnReceiveAd = OnReceiveAdInterstitial = OnPresentScreenInterstitial = OnDismissScreenInterstitial = OnAdShown = OnAdHidden = OnLeaveApplicationInterstitial = OnLeaveApplication = null;
		OnFailedToReceiveAd = OnFailedToReceiveAdInterstitial = null;
	}
}
