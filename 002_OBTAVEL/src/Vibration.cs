/*
 * Keeps a vibration on/off flag in prefs, on when unset, and on Android or iPhone, while it is on,
 * logs the requested duration.
 */
namespace OBTAVEL {
  using OBTAVEL.Common;
  using UnityEngine;

  public static class Vibration {
    const string enabled_pref = "Vibration:enabled";

    public static bool IsAllowPlatform(RuntimePlatform platform) {
      return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool IsEnabled() { return PrefsFlag.Get(enabled_pref, true); }

    public static void SetEnabled(bool enabled) { PrefsFlag.Set(enabled_pref, enabled); }

    public static void Vibrate(long milliseconds) {
      if(IsEnabled() && IsAllowPlatform(Application.platform))
        Debug.Log("[vibrate] " + milliseconds + " ms");
    }
  }
}
