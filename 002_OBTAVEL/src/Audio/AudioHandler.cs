/*
 * A fluent builder for one play of a clip; Start hands it to AudioControllerBase. Stream, volume
 * and intervals go into the PlayingSound, while loop, pitch, pause handling, mixer group and
 * source stay on the handler and are copied onto the chosen AudioSource at Start.
 */
namespace OBTAVEL.Audio {
  using System;
  using UnityEngine;
  using UnityEngine.Audio;

  public class AudioHandler {
    readonly PlayingSound sound;
    internal bool loop;
    internal float pitch = 1f;
    internal bool ignore_pause;
    internal AudioSource source;
    internal AudioMixerGroup mixer_group;

    /// <summary>
    /// A new sound starts on the FX group until Group or Stream changes it.
    /// </summary>
    internal AudioHandler(AudioClip clip) { sound = new PlayingSound(clip, AudioControllerBase.GetGroup(AudioGroupSettings.FX)); }

    public AudioHandler Group(int group) { return Stream(AudioControllerBase.GetGroup(group)); }

    public AudioHandler Stream(AudioStream stream) { sound.stream = stream; return this; }

    public AudioHandler Volume(float volume) { sound.volume = volume; return this; }

    public AudioHandler Loop(bool loop = true) { this.loop = loop; return this; }

    public AudioHandler Pitch(float pitch) { this.pitch = pitch; return this; }

    public AudioHandler IgnorePause(bool ignore_pause = true) { this.ignore_pause = ignore_pause; return this; }

    [Obsolete("It is not safe to set AudioSource that can be destroyed on switch between scenes. Better buffer PlayingSound.")]
    public AudioHandler Source(AudioSource source) { this.source = source; return this; }

    /// <summary>
    /// Pairs of start and end times in seconds from the start of play; outside every pair the sound
    /// is muted.
    /// </summary>
    public AudioHandler Intervals(float[] intervals) { sound.intervals = intervals; return this; }

    public AudioHandler MixerGroup(AudioMixerGroup mixer_group) { this.mixer_group = mixer_group; return this; }

    /// <summary>
    /// Returns the same PlayingSound that was built, now bound to a source.
    /// </summary>
    public PlayingSound Start() { return AudioControllerBase.Start(this, sound); }
  }
}
