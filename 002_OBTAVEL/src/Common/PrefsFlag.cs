/*
 * Stores booleans in PlayerPrefs as 1 or 0, and any other stored int reads as false. Set writes to
 * disk at once.
 */
namespace OBTAVEL.Common {
  using UnityEngine;

  public static class PrefsFlag {
    public static bool Get(string key, bool default_value) {
      return PlayerPrefs.GetInt(key, default_value ? 1 : 0) == 1;
    }

    public static void Set(string key, bool value) {
      PlayerPrefs.SetInt(key, value ? 1 : 0);
      PlayerPrefs.Save();
    }
  }
}
