/*
 * Wraps the NeatPlug AdMob plugin behind the game's ADS.IAdProvider interface, so the game's ad
 * manager can drive one banner and one interstitial through a single object. Init must run first:
 * it finds or creates the plugin agent, stores the consent flags, hooks the plugin's static events
 * and reads the ad unit IDs from the settings dictionary, then requests both ads. Plugin callbacks
 * are queued through NextFrameCall into BannerReadyChanged or InterstitialReadyChanged, which
 * update the shared ready and loading flags, raise the provider events, and either reload at once
 * or schedule a delayed retry. Native and rewarded ads are stubs that report nothing available.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL
{
    public class NeatPlugProvider : ADS.IAdProvider
    {
        private AdmobAdAgent agent;
        
        /// <summary>
        /// Consent flags set by Init and read on every load request; banner requests send all
        /// three, interstitial requests send only the child tag and the family flag.
        /// </summary>
        private bool tagged_for_children = true;
        private bool non_personalized;
        private bool is_designed_for_families;
        private bool ads_enabled = true;
        
        /// <summary>
        /// Each ad type has a ready and a loading flag; LoadBanner and LoadInterstitial skip a new
        /// request while either is set, unless forced.
        /// </summary>
        private bool interstitial_ready;
        private bool interstitial_loading;
        private bool banner_ready;
        private bool banner_loading;
        
        /// <summary>
        /// Time.time, in seconds, of the latest request; CanRequestAd compares it with
        /// request_interval to throttle retries.
        /// </summary>
        private float last_banner_request;
        private float last_interstitial_request;
        private float request_interval = 10f;
        
        protected ADS.AdPosition ad_pos = ADS.AdPosition.Bottom_Centered;
        protected ADS.AdSize ad_size;
        
        protected AdmobAd.BannerAdType banner_type = AdmobAd.BannerAdType.Universal_Banner_320x50;
        protected AdmobAd.AdLayout banner_position = AdmobAd.AdLayout.Bottom_Centered;
        
        /// <summary>
        /// Keys looked up in the settings dictionary passed to Init; GetNecessaryParams reports the
        /// same keys so callers know which ones to supply.
        /// </summary>
        protected string banner_param = "NEATPLUG_BANNER_ID";
        protected string interstitial_param = "NEATPLUG_INTERSTITIAL_ID";
        
        protected ADS.AdNetwork net;
        
        /// <summary>
        /// Handles of pending retry calls, kept so a new failure can cancel the old retry before
        /// scheduling another.
        /// </summary>
        Coroutine delayed_load_banner;
        Coroutine delayed_load_interstitial;
        
        protected delegate void LoadAd();
        
        private bool is_initialised;
        
        public event Action<ADS.AdNetwork, bool> OnBannerEvent;
        public event Action<ADS.AdNetwork, bool> OnNativeEvent;
        public event Action<ADS.AdNetwork, bool> OnInterstitialEvent;
        public event Action<ADS.AdNetwork, bool> OnRewardedEvent;
        public event Action<string, bool> OnMessageLogged;
        
        public event Action OnBannerReadyChanged;
        public event Action OnNativeReadyChanged;
        public event Action OnInterstitialShown;
        public event Action OnInterstitialClosed;
        public event Action OnRewardedShown;
        public event Action OnRewardedClosed;
        public event Action OnRewardedCompleted;
        
        public void ShowNativeAd (bool show) {}
        public bool IsNativeAdAvailable () { return false; }
        
        public void RefreshNativeAd (ADS.AdPosition ad_pos, ADS.AdSize ad_size) {}
        
        public bool IsRewardedAvailable () { return false; }
        
        public bool ShowRewardedAd () { return false; }
        
        /// <summary>
        /// Declared with new, so it hides object.ToString and is only used when the call goes
        /// through a NeatPlugProvider-typed reference.
        /// </summary>
        public new string ToString () {
            return GetNetworkType().ToString();
        }
        
        public NeatPlugProvider () {}
        
        /// <summary>
        /// True once request_interval seconds have passed; with interval 10, a request at 3.0 and
        /// the time now 12.5, 9.5 &lt; 10 gives false.
        /// </summary>
        bool CanRequestAd (float last_time) {
            float time_spent = Time.time - last_time;
            return time_spent >= request_interval;
        }
        
        protected void LogMessage(string message, bool error = false) {
            OnMessageLogged?.Invoke(GetType().ToString() + " " + message, error);
        }
        
        public ADS.AdNetwork GetNetworkType () {
            return net;
        }
        
        public string[] GetNecessaryParams () {
            return new string[] {banner_param, interstitial_param};
        }
        
        public virtual void SetRequestInterval(float interval) {
            request_interval = interval;
        }
        
        public void Init (bool ads_enabled, bool children_tagged, bool for_families, bool non_personalized, object settings) {
            // The agent object is marked DontDestroyOnLoad, so a newly created one survives scene
            // changes and later Init calls find it instead of making another.
            agent = UnityEngine.Object.FindObjectOfType<AdmobAdAgent>();
            if (agent == null) {
                LogMessage("AdmobAdAgent not found - creating new instance");
                var go = new GameObject();
                UnityEngine.Object.DontDestroyOnLoad(go);
                agent = go.AddComponent<AdmobAdAgent>();
            }
            
            // The flags are stored before the loads below, because LoadBanner and LoadInterstitial
            // read them when building each request.
            this.non_personalized = non_personalized;
            this.is_designed_for_families = for_families;
            this.tagged_for_children = children_tagged;
            this.ads_enabled = ads_enabled;
            
            LogMessage($"Initializing with ads_enabled={ads_enabled}, tagged_for_children={tagged_for_children}, is_designed_for_families={is_designed_for_families}, non_personalized={non_personalized}");
            // The plugin events are static, so the handlers attach to AdmobAdAgent as a class
            // rather than to the agent found above; a repeated Init drops the earlier ones first.
            UnsubscribeListeners();
            SubscribeListeners();
            InitAdMob(settings);
            LoadBanner();
            LoadInterstitial();
        }
      
        protected void InitAdMob (object settings) {
            var conf = settings as Dictionary<string, string>;
            LogMessage("Processing params: "+ Utils.ConvertToString(conf));
            string bannerId = String.Empty;
            string intersId = String.Empty;
            
            // The && chain stops at the first missing key, so the plugin is initialised and
            // is_initialised set only when the dictionary exists and holds both IDs; otherwise
            // nothing is initialised and no error is logged here.
            if (conf != null && 
                conf.TryGetValue(banner_param, out bannerId) && 
                conf.TryGetValue(interstitial_param, out intersId)) {
                AdmobAd.Instance().Init(bannerId, intersId);
                is_initialised = true;
            }
        }
        
        public void DisableAds () {
            // Only the banner is hidden; an interstitial is blocked later by the ads_enabled check
            // in ShowInterstitialAd.
            ads_enabled = false;
            HideBanner();
        }
        
        public void EnableAds () {
            ads_enabled = true;
            // The ready and loading guards inside both loads keep this from duplicating a request
            // that is still pending or an ad that is already ready.
            LoadBanner();
            LoadInterstitial();
        }
        
        protected AdmobAd.AdLayout ConvertPosition (ADS.AdPosition pos) {
            // Matches by enum name, so it works only where ADS.AdPosition names equal
            // AdmobAd.AdLayout names; anything else becomes Bottom_Centered.
            return Utils.ToEnum<AdmobAd.AdLayout>(pos.ToString(), AdmobAd.AdLayout.Bottom_Centered);
        }
        
        protected AdmobAdAgent.AdLayout ConvertAgentPosition (ADS.AdPosition pos) {
            return Utils.ToEnum<AdmobAdAgent.AdLayout>(pos.ToString(), AdmobAdAgent.AdLayout.Bottom_Centered);
        }
        
        /// <summary>
        /// Unlisted sizes fall back to the 320x50 universal banner.
        /// </summary>
        protected AdmobAd.BannerAdType ConvertAdSize (ADS.AdSize size) {
            switch (size) {
                case var _ when size == ADS.AdSize.IAB_fullsize_banner_468x60:
                    return AdmobAd.BannerAdType.Tablets_IAB_Banner_468x60;
                case var _ when size == ADS.AdSize.IAB_leaderboard_728x90:
                    return AdmobAd.BannerAdType.Tablets_IAB_LeaderBoard_728x90;
                case var _ when size == ADS.AdSize.IAB_medium_rectangle_300x250:
                    return AdmobAd.BannerAdType.Tablets_IAB_MRect_300x250;
                case var _ when size == ADS.AdSize.IAB_SkyScraper_160x600:
                    return AdmobAd.BannerAdType.Tablets_IAB_SkyScraper_160x600;
                case var _ when size == ADS.AdSize.Standard_banner_320x50:
                    return AdmobAd.BannerAdType.Universal_Banner_320x50;
                case var _ when size == ADS.AdSize.Smart_banner:
                    return AdmobAd.BannerAdType.Universal_SmartBanner;
                default:
                    return AdmobAd.BannerAdType.Universal_Banner_320x50;
            }
        }
        
        protected void SubscribeListeners () {
            AdmobAdAgent.OnReceiveAd += OnReceiveAd;
            AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;
            AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
            AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
            AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
            AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
            AdmobAdAgent.OnAdShown += OnAdShown;
            AdmobAdAgent.OnAdHidden += OnAdHidden;
            AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;
            AdmobAdAgent.OnLeaveApplication += OnLeaveApplication;
        }
        
        protected void UnsubscribeListeners () {
            AdmobAdAgent.OnReceiveAd -= OnReceiveAd;
            AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;
            AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
            AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
            AdmobAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
            AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
            AdmobAdAgent.OnAdShown -= OnAdShown;
            AdmobAdAgent.OnAdHidden -= OnAdHidden;
            AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;
            AdmobAdAgent.OnLeaveApplication -= OnLeaveApplication;
        }
        
        // Banner Ad methods
        public bool IsBannerAdAvailable() {
            return banner_ready;
        }
        
        protected void LoadBanner() {
            LoadBanner(false);
        }
        
        /// <summary>
        /// force bypasses the loading and ready guard, so RefreshBannerAd can replace a banner of
        /// the old size; the ads_enabled check still applies.
        /// </summary>
        protected void LoadBanner(bool force) {
            if (!ads_enabled) return;
            
            if (force || (!banner_loading && !banner_ready)) {
                LogMessage($"Requesting banner is_initialised = {is_initialised}");
                banner_loading = true;
                // The request time is recorded before the call, so a failure raised from it is
                // throttled against this request.
                last_banner_request = Time.time;
                
                Vector2 banner_size = AdmobAd.Instance().GetAdSizeInPixels(banner_type);
                AdmobAd.TagForChildrenDirectedTreatment child_tag = tagged_for_children
                    ? AdmobAd.TagForChildrenDirectedTreatment.Yes
                    : AdmobAd.TagForChildrenDirectedTreatment.No;
                var extras = new Dictionary<string, string>();
                extras.Add("is_designed_for_families", is_designed_for_families ? "true" : "false");
                // Both extras are always sent as strings, "true"/"false" and "1"/"0".
                extras.Add("pma", non_personalized ? "1" : "0");
                
                try {
                    // Only Android and iPhone issue a request; Android places the banner by layout
                    // with a zero offset, iPhone by two pixel offsets.
                    if (Application.platform == RuntimePlatform.Android) {
                        AdmobAd.Instance().LoadBannerAd(banner_type, banner_position, Vector2.zero, true, extras, child_tag);
                    } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                        // The first int is half the screen height minus half the banner height,
                        // the second a quarter of the screen width minus a quarter of the banner
                        // width; for a 1080x1920 screen and a 320x50 banner that gives 960-25=935
                        // and 270-80=190.
                        AdmobAd.Instance().LoadBannerAd(banner_type,
                            (int)(Screen.height * 0.5f - banner_size.y * 0.5f),
                            (int)(Screen.width * 0.25f - banner_size.x * 0.25f),
                            true, extras, child_tag);
                    }
                } catch (Exception e) {
                    LogMessage($"LoadBanner exception: {e.Message}", true);
                    // Treated like a plugin failure: the loading flag clears and the normal retry
                    // path runs.
                    BannerReadyChanged(false);
                }
            }
        }
        
        public void ShowBannerAd(bool show) {
            if (show) {
                ShowBanner();
            } else {
                HideBanner();
            }
        }
        
        public void RefreshBannerAd(ADS.AdPosition ad_pos, ADS.AdSize ad_size) {
            // A size change forces a reload because the banner type is fixed per request; the
            // first call with the size's default value triggers no reload.
            if (this.ad_size != ad_size) {
                this.ad_size = ad_size;
                banner_type = ConvertAdSize(ad_size);
                LoadBanner(true);
            }
            
            if (this.ad_pos != ad_pos) {
                // A position change only moves the existing banner through the plugin and does not
                // request a new one.
                this.ad_pos = ad_pos;
                banner_position = ConvertPosition(ad_pos);
                LogMessage($"RepositionBannerAd is_initialised = {is_initialised}");
                AdmobAd.Instance().RepositionBannerAd(banner_position);
            }
        }
        
        protected void ShowBanner() {
            LogMessage($"ShowBanner: banner_ready - {banner_ready} is_initialised={is_initialised}");
            // Showing is skipped while no banner has loaded; the game is not told, so it should
            // check IsBannerAdAvailable or wait for OnBannerReadyChanged.
            if (banner_ready) {
                AdmobAd.Instance().ShowBannerAd();
            }
        }
        
        protected void HideBanner() {
            LogMessage($"HideBanner is_initialised={is_initialised}");
            AdmobAd.Instance().HideBannerAd();
        }
        
        /// <summary>
        /// Central banner state update for both success and failure. On false it cancels any
        /// pending retry, then reloads at once if a ready banner was lost or the interval has
        /// passed, otherwise schedules LoadBanner after request_interval; a failure 4 s after a
        /// request with interval 10 waits the full 10 s. Events fire after the flags are updated,
        /// so listeners see the new state.
        /// </summary>
        protected void BannerReadyChanged(bool ready) {
            bool was_available = banner_ready;
            banner_ready = ready;
            banner_loading = false;
            
            if (!banner_ready) {
                DelayedCallHandler.StopDelayedCall(delayed_load_banner);
                
                if (was_available || CanRequestAd(last_banner_request)) {
                    LoadBanner();
                } else {
                    delayed_load_banner = DelayedCallHandler.DelayedCall(LoadBanner, request_interval, true);
                }
            }
            
            OnBannerEvent?.Invoke(GetNetworkType(), ready);
            OnBannerReadyChanged?.Invoke();
        }
        
        // Interstitial Ad methods
        public bool IsInterstitialAdAvailable() {
            return interstitial_ready;
        }
        
        void LoadInterstitial () {
            if (!interstitial_loading && !interstitial_ready) {
                LogMessage($"Requesting interstitial is_initialised={is_initialised}");
                interstitial_loading = true;
                last_interstitial_request = Time.time;
                
                AdmobAd.TagForChildrenDirectedTreatment child_tag = tagged_for_children
                    ? AdmobAd.TagForChildrenDirectedTreatment.Yes
                    : AdmobAd.TagForChildrenDirectedTreatment.No;
                // Only the family flag is sent, and only when set; otherwise extras is null.
                Dictionary<string, string> extras = is_designed_for_families
                    ? new Dictionary<string, string> { { "is_designed_for_families", "true" } }
                    : null;
                
                try {
                    AdmobAd.Instance().LoadInterstitialAd(true, extras, child_tag);
                } catch (Exception e) {
                    LogMessage($"LoadInterstitial exception: {e.Message}", true);
                    InterstitialReadyChanged(false);
                }
            }
        }
        
        /// <summary>
        /// Returns true when the show call was issued, not when the ad appeared; readiness stays
        /// true until the dismiss callback clears it.
        /// </summary>
        public bool ShowInterstitialAd() {
            if (ads_enabled && interstitial_ready) {
                LogMessage($"Show Interstitial is_initialised={is_initialised}");
                AdmobAd.Instance().ShowInterstitialAd();
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Same retry rule as BannerReadyChanged: losing a ready ad or a passed interval reloads at
        /// once, otherwise one delayed retry is scheduled after cancelling the previous one.
        /// </summary>
        protected void InterstitialReadyChanged(bool ready) {
            bool was_ready = interstitial_ready;
            interstitial_loading = false;
            interstitial_ready = ready;
            
            if (!ready) {
                DelayedCallHandler.StopDelayedCall(delayed_load_interstitial);
                
                if (was_ready || CanRequestAd(last_interstitial_request)) {
                    LoadInterstitial();
                } else {
                    delayed_load_interstitial = DelayedCallHandler.DelayedCall(LoadInterstitial, request_interval, true);
                }
            }
            
            OnInterstitialEvent?.Invoke(GetNetworkType(), ready);
        }
        
        void InterstitialShown () {
            OnInterstitialShown?.Invoke();
        }
        
        void InterstitialClosed () {
            OnInterstitialClosed?.Invoke();
        }
        
        // Banner Event Handlers
        void OnReceiveAd () {
            LogMessage("OnReceiveAd() Fired.");
            // The state change goes through NextFrameCall rather than running inside the plugin
            // callback.
            NextFrameCall.Add(() => BannerReadyChanged(true));
        }
        
        void OnFailedToReceiveAd (string error) {
            LogMessage($"OnFailedToReceiveAd() Fired. Error: {error}", true);
            NextFrameCall.Add(() => BannerReadyChanged(false));
        }
        
        void OnAdShown () {
            LogMessage("OnAdShown() Fired.");
        }
        
        void OnAdHidden () {
            LogMessage("OnAdHidden() Fired.");
        }
        
        void OnLeaveApplication () {
            LogMessage("OnLeaveApplication() Fired.");
        }
        
        // Interstitial Event Handlers
        void OnReceiveAdInterstitial () {
            LogMessage("OnReceiveAdInterstitial() Fired.");
            NextFrameCall.Add(() => InterstitialReadyChanged(true));
        }
        
        void OnFailedToReceiveAdInterstitial (string error) {
            LogMessage($"OnFailedToReceiveAdInterstitial() Fired. Error: {error}", true);
            NextFrameCall.Add(() => InterstitialReadyChanged(false));
        }
        
        void OnPresentScreenInterstitial () {
            LogMessage("OnPresentScreenInterstitial() Fired.");
            // Raised directly, not through NextFrameCall, so the game hears of the show inside the
            // plugin callback.
            InterstitialShown();
        }
        
        void OnDismissScreenInterstitial () {
            LogMessage("OnDismissScreenInterstitial() Fired.");
            InterstitialClosed();
            // A shown interstitial is used up; marking it not ready while it was ready makes
            // InterstitialReadyChanged request a new one at once.
            NextFrameCall.Add(() => InterstitialReadyChanged(false));
        }
        
        void OnLeaveApplicationInterstitial () {
            LogMessage("OnLeaveApplicationInterstitial() Fired.");
        }
    }
}
