/*
 * Holds one group's shared volume and mute and applies them to every playing sound of the group.
 * The mute state is kept per group name in PlayerPrefs and read when the stream is made.
 */
namespace OBTAVEL.Audio {
  using OBTAVEL.Common;

  public class AudioStream {
    internal readonly int group;
    internal readonly AudioGroupSettings settings;
    internal float volume = 1f;
    internal int fade_id;
    bool muted;

    internal AudioStream(int group, AudioGroupSettings settings) {
      this.group = group;
      this.settings = settings;
      muted = PrefsFlag.Get(MuteKey, false);
    }

    string MuteKey { get { return "AudioController:Mute:" + AudioGroupSettings.GetDefaultNameGroup(group); } }

    public bool IsMuted() { return muted; }

    public void Mute(bool mute) {
      muted = mute;
      PrefsFlag.Set(MuteKey, mute);
      Apply();
    }

    /// <summary>
    /// Goes through the fade coroutine even for duration 0; its first step runs at once, so the
    /// volume changes before this returns.
    /// </summary>
    public void SetVolume(float volume, float duration = 0f, bool ignore_pause = false) {
      AudioControllerBase.Fade(this, volume, duration, ignore_pause);
    }

    internal void SetVolumeNow(float value) {
      volume = value;
      Apply();
    }

    void Apply() {
      foreach(var sound in AudioControllerBase.Sounds)
        if(sound.stream == this) sound.Apply();
    }
  }
}
