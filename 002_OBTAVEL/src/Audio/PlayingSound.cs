/*
 * One play of a clip: its own volume, its stream, the AudioSource it plays on and optional
 * intervals. AudioControllerBase sets source to null once the source is reused by another sound.
 */
namespace OBTAVEL.Audio {
  using UnityEngine;

  public class PlayingSound {
    public bool allowWarnings = true;
    internal readonly AudioClip clip;
    internal AudioStream stream;
    internal AudioSource source;
    internal float volume = 1f;
    internal float[] intervals;
    internal float start_time;

    internal PlayingSound(AudioClip clip, AudioStream stream) {
      this.clip = clip;
      this.stream = stream;
    }

    public string name { get { return clip != null ? clip.name : string.Empty; } }

    public bool IsPlaying() { return source != null && source.isPlaying; }

    public void Volume(float volume) {
      this.volume = volume;
      Apply();
    }

    /// <summary>
    /// Warns when the sound is not playing, unless allowWarnings is off.
    /// </summary>
    public void Stop() {
      if(IsPlaying())
        source.Stop();
      else if(allowWarnings)
        Debug.LogWarning("PlayingSound: " + name + " is not playing");
    }

    public void Stop(float delay) { AudioControllerBase.StopLater(this, delay); }

    internal void Apply() {
      if(source == null) return;
      // Example: own 0.5, stream 0.8 and multiplier 1 give 0.4.
      source.volume = volume * stream.volume * stream.settings.volume_multiplier;
      source.mute = stream.IsMuted() || !InInterval(Time.time - start_time);
    }

    bool InInterval(float t) {
      if(intervals == null) return true;
      // Example: intervals [0, 1, 2, 3] mute the sound at t = 1.5 and leave it audible at t = 2.5;
      // a trailing odd value is not used as a start.
      for(int i = 0; i + 1 < intervals.Length; i += 2)
        if(t >= intervals[i] && t < intervals[i + 1]) return true;
      return false;
    }

    internal void UpdateIntervals() {
      if(intervals == null || !IsPlaying()) return;
      Apply();
      // Ends play at the last value, 3 s in the example above, even if the clip is longer.
      if(intervals.Length > 1 && Time.time - start_time >= intervals[intervals.Length - 1]) source.Stop();
    }
  }
}
