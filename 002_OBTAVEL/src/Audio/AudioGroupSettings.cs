/*
 * Holds the settings of one audio group, a music-like flag, a solo flag and a volume multiplier,
 * and maps the fixed group indices 0, 1 and 2 to default names.
 */
namespace OBTAVEL.Audio {
  using System;

  [Serializable]
  public struct AudioGroupSettings {
    public const int FX = 0;
    public const int VOICE = 1;
    public const int MUSIC = 2;

    public bool isMusicLike;
    public bool isSoloGroup;
    public float volume_multiplier;

    public AudioGroupSettings(bool isMusicLike, bool isSoloGroup, float volume_multiplier) {
      this.isMusicLike = isMusicLike;
      this.isSoloGroup = isSoloGroup;
      this.volume_multiplier = volume_multiplier;
    }

    /// <summary>
    /// Indices outside 0 to 2 fall to the default branch, so index 5 yields "Id 5".
    /// </summary>
    public static string GetDefaultNameGroup(int index) {
      switch (index) {
        case AudioGroupSettings.FX: return "FX";
        case AudioGroupSettings.VOICE: return "VOICE";
        case AudioGroupSettings.MUSIC: return "MUSIC";
        default: return "Id " + index;
      }
    }
    
  }
}
