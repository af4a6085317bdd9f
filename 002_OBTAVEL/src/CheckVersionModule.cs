/*
 * Asks the version server (the setting version_url) for the newest version code of the app once at
 * the start; an update is available when it is above the app's own version_code.
 */
namespace OBTAVEL {
  using System;
  using System.Collections;
  using UnityEngine.Networking;

  public static class CheckVersionModule {
    public static event Action<uint> OnVersionChecked;
    static uint last_version;

    public static bool IsAvailableUpdateApp() { return last_version > OBTAVELSettings.settings.version_code; }

    [AwakeStatic]
    public static void CheckVersion() {
      AwakeStatic.Done(typeof(CheckVersionModule));
      last_version = 0;
      if (!string.IsNullOrEmpty(OBTAVELSettings.settings.version_url))
        CoroutineHandler.Start(Request(OBTAVELSettings.settings.version_url));
    }

    static IEnumerator Request(string url) {
      using (var request = UnityWebRequest.Get(url)) {
        yield return request.SendWebRequest();
        uint version;
        if (string.IsNullOrEmpty(request.error) && uint.TryParse(request.downloadHandler.text.Trim(), out version)) {
          last_version = version;
          if (OnVersionChecked != null) OnVersionChecked(version);
        }
      }
    }
  }
}
