/*
 * Coroutine helpers that hold loading until the device's network state allows it, showing a
 * warning panel while waiting and logging analytics about that state. WaitAllowLoading loops on
 * Application.internetReachability. With no network it waits until a connection appears or the
 * caller's predicate stops asking to wait. On a carrier network it waits while the WiFi-only flag
 * is set, and the panel's accept and cancel handlers can change that flag. A static flag keeps
 * both analytics events from being logged again once a wait has ended through SandAnalyticsStatus.
 */
namespace OBTAVEL {
	using System.Collections;
	using UnityEngine;

  /// <summary>
	/// Easy way to check network connection when game need in it.
	/// </summary>
	public static class NetworkReachabilityHandler {

    /// <summary>
    /// Static and public, so it keeps its value across waits; WarningMessageAccept can set it from
    /// the panel toggle and WarningMessageCancel clears it, which ends the carrier-network wait
    /// loop.
    /// </summary>
    public static bool isUseWiFiOnly = true;
    /// <summary>
    /// Set only by SandAnalyticsStatus; once true, neither the starting status event nor the
    /// continue event is logged again.
    /// </summary>
    static bool analyticsAlreadySend = false;

    public static string LangTextWaitNetworcConnection() {
      if(Languages.GetLanguage() == Languages.Language.Russian)
        return "Ожидание сетевого подключения";
      return "Waiting for network connection";
    }

    /// <summary>
    /// Allow not always wait network connection.
    /// Using only if need, like on switch scenes
    /// </summary>
    /// <returns>The action for coroutines.</returns>
    public static IEnumerator WaitAllowLoading() {
      // Passes a predicate that always returns true, so with no network this overload never gives
      // up and waits until a connection appears.
      return WaitAllowLoading(AlwaysWaitConnetion);
    }

    /// <summary>
    /// Allow not always wait network connection.
    /// Using only if need, like on switch scenes
    /// </summary>
    /// <returns>The action for coroutines.</returns>
    public static IEnumerator WaitAllowLoading(System.Func<bool> IsStillWaitReachable) {
      bool needSendResult = false;
      // A local-area network needs no wait, so only other states log the starting status and mark
      // that a continue event is owed on exit.
      if(!analyticsAlreadySend && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
        AnalyticsManager.LogEvent(AnalyticsEvents.DownloadFromServer, "Network Status: " + (Application.internetReachability == NetworkReachability.NotReachable ? "not connected" : "Mobile"));
        needSendResult = true;
      }
      // Loops so reachability is checked again after each wait; e.g. when a NotReachable wait ends
      // because a carrier network appears, the next pass goes to the carrier case and checks the
      // WiFi-only flag.
      while (true) {
        switch (Application.internetReachability) {
          case NetworkReachability.NotReachable: {
              // When the caller no longer wants to wait, the coroutine exits without showing the
              // panel.
              if(!IsStillWaitReachable()) {
                if(needSendResult)
                  SandAnalyticsStatus();
                yield break;
              }
              WarningPanel.Show(LangTextWaitNetworcConnection());
              // Polls once per frame; the loop ends when any connection returns or the predicate
              // turns false, and the outer loop then decides again.
              do {
                yield return null;
              } while(IsStillWaitReachable() && Application.internetReachability == NetworkReachability.NotReachable);
              WarningPanel.Hide();
            }
            break;
          case NetworkReachability.ReachableViaCarrierDataNetwork:
            if(isUseWiFiOnly) {
              // The panel's toggle starts checked; accepting copies its value into isUseWiFiOnly
              // and cancelling clears it, and either can end the wait below.
              ShowWarningWiFiOnly();
              do {
                yield return null;
              } while(isUseWiFiOnly && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork);
              WarningPanel.Hide();
            }else {
              if(needSendResult)
                SandAnalyticsStatus();
              yield break;
            }
            break;
          // Local-area reachability ends the wait at once.
          default:
            if(needSendResult)
              SandAnalyticsStatus();
            yield break;
        }
      }
    }

    /// <summary>
    /// Reports the reachability at the moment the wait ends, not the state it began with.
    /// </summary>
    private static void SandAnalyticsStatus() {
      if(analyticsAlreadySend) return;
      analyticsAlreadySend = true;
      string send_event;
      switch(Application.internetReachability) {
        case NetworkReachability.NotReachable: {
          send_event = "not connected";
        }break;
        case NetworkReachability.ReachableViaCarrierDataNetwork: {
          send_event = "Mobile";
        }break;
        default: send_event = "WIFI"; break;
      }
      AnalyticsManager.LogEvent(AnalyticsEvents.DownloadFromServer, "Network Continue: " + send_event);
    }

    private static bool AlwaysWaitConnetion() {
      return true;
    }

    private static void ShowWarningWiFiOnly() {
      string text, toggle;
      if(Languages.GetLanguage() == Languages.Language.Russian) {
        text = "Рекомендуется использовать только сеть WiFi";
        toggle = "Использовать WiFi сеть";
      }else {
        text = "Recommended to use WiFi only";
        toggle = "Using WiFi only";
      }
      WarningPanel.Show(text)
        .SetToggle(toggle, null, true)
        .OnAccept(WarningMessageAccept)
        .OnCancel(WarningMessageCancel);
    }

    public static void WarningMessageAccept() {
      // Reads the panel toggle into isUseWiFiOnly by reference; this is the accept handler
      // registered in ShowWarningWiFiOnly.
      WarningPanel.TryGetToggleValue(ref isUseWiFiOnly);
    }

    private static void WarningMessageCancel() {
      isUseWiFiOnly = false;
    }

  }
}
