/*
 * Caches per-network ad availability for four ad formats and re-broadcasts each change.
 * StaticAwake hooks the four AdsInterop events, and each handler tags the report with its format
 * and passes it to AdEvent. AdEvent records the report in that format's dictionary before raising
 * OnAdEvent, so subscribers already see the updated state through GetSrcReady or GetAdReady.
 */
using System;
using System.Collections.Generic;

namespace OBTAVEL.ADS {
	public static class AdEventsListener {
		public enum EventSource {
			Banner,
			Interstitial,
			Rewarded,
			Native,
		}

		/// <summary>
		/// Raised after the cache is updated, with the network name, the format and the
		/// availability.
		/// </summary>
		public static Action<string, EventSource, bool> OnAdEvent;

		[AwakeStatic(true)]
		public static void StaticAwake() {
			AwakeStatic.Done(typeof(AdEventsListener));
			AdsInterop.OnBannerEvent += AdsInterop_OnBannerEvent;
			AdsInterop.OnInterstitialEvent += AdsInterop_OnInterEvent;
			AdsInterop.OnNativeEvent += AdsInterop_OnNativeEvent;
			AdsInterop.OnRewardedEvent += AdsInterop_OnRewardedEvent;
		}

		static void AdsInterop_OnRewardedEvent(string net, bool available) {
			AdEvent(net, EventSource.Rewarded, available);
		}

		static void AdsInterop_OnNativeEvent(string net, bool available) {
			AdEvent(net, EventSource.Native, available);
		}

		static void AdsInterop_OnInterEvent(string net, bool available) {
			AdEvent(net, EventSource.Interstitial, available);
		}

		static void AdsInterop_OnBannerEvent(string net, bool available) {
			AdEvent(net, EventSource.Banner, available);
		}


		static void AdEvent(string net, EventSource src, bool available) {
			// Indexer assignment adds or overwrites, so the latest report per network wins; for
			// example, reports ("x", true) then ("x", false) leave x false.
			GetAdReady(src)[net] = available;
			if (OnAdEvent != null) {
				OnAdEvent(net, src, available);
			}
		}

		static readonly Dictionary<string, bool> banner_ready = new Dictionary<string, bool>();
		static readonly Dictionary<string, bool> interstitial_ready = new Dictionary<string, bool>();
		static readonly Dictionary<string, bool> native_ready = new Dictionary<string, bool>();
		static readonly Dictionary<string, bool> rewarded_ready = new Dictionary<string, bool>();

		/// <summary>
		/// True when at least one network of that format last reported available; false for an
		/// empty map.
		/// </summary>
		public static bool GetSrcReady(EventSource src) {
			return GetAdReady(src).ContainsValue(true);
		}

		public static Dictionary<string, bool> GetAdReady(EventSource src) {
			switch (src) {
				case EventSource.Banner:
					return banner_ready;
				case EventSource.Interstitial:
					return interstitial_ready;
				case EventSource.Native:
					return native_ready;
				case EventSource.Rewarded:
					return rewarded_ready;
				// Unknown values get a new empty map, so writes through it are not kept and
				// GetSrcReady returns false.
				default:
					return new Dictionary<string, bool>();
			}
		}
	}
}
