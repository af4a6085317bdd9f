/*
 * Plays audio clips on pooled AudioSource objects under one persistent GameObject, and groups them
 * into streams that share volume and mute. AudioHandler builds a PlayingSound and passes it to
 * Start, which finds a source and records the sound in a shared list; AudioStream and PlayingSound
 * apply volume changes by walking that list. The hidden Sources component is created on first use
 * and survives scene loads. Each frame it updates interval muting, it stops non-music sounds when
 * the screen is obscured, and it runs the delayed stops and volume fades as coroutines.
 */
namespace OBTAVEL.Audio {
  using System.Collections;
  using System.Collections.Generic;
  using OBTAVEL.SceneManagement;
  using UnityEngine;

  public class AudioControllerBase {
    /// <summary>
    /// Settings per group index 0 to 2; GetGroup gives any other group number, negatives included,
    /// the settings of index 0.
    /// </summary>
    static readonly AudioGroupSettings[] group_settings = {
      new AudioGroupSettings(false, false, 1f), new AudioGroupSettings(false, false, 1f), new AudioGroupSettings(true, true, 1f)
    };

    sealed class Sources : MonoBehaviour {
      public readonly List<PlayingSound> sounds = new List<PlayingSound>();
      public readonly Dictionary<int, AudioStream> streams = new Dictionary<int, AudioStream>();

      void Awake() { SceneLoaderBase.OnScreenObscured += StopSceneSounds; }

      void OnDestroy() { SceneLoaderBase.OnScreenObscured -= StopSceneSounds; }

      void StopSceneSounds() {
        foreach(var sound in sounds)
          if(!sound.stream.settings.isMusicLike && sound.IsPlaying()) sound.source.Stop();
      }

      void Update() {
        for(int i = 0; i < sounds.Count; i++)
          sounds[i].UpdateIntervals();
      }
    }

    static Sources sources;

    /// <summary>
    /// Created lazily and kept through scene loads, so the pooled sources and the running fade and
    /// stop coroutines outlive each scene.
    /// </summary>
    static Sources Instance {
      get {
        if(sources == null) {
          var go = new GameObject("AudioController");
          Object.DontDestroyOnLoad(go);
          sources = go.AddComponent<Sources>();
        }
        return sources;
      }
    }

    internal static IEnumerable<PlayingSound> Sounds { get { return Instance.sounds; } }

    public static AudioStream GetGroup(int group) {
      AudioStream stream;
      if(!Instance.streams.TryGetValue(group, out stream)) {
        // Example: group 7 gets a new stream with index 0's settings, but it keeps 7 as its group
        // and its own mute key.
        stream = new AudioStream(group, group >= 0 && group < group_settings.Length ? group_settings[group] : group_settings[0]);
        Instance.streams.Add(group, stream);
      }
      return stream;
    }

    public static AudioHandler Play(AudioClip clip) { return new AudioHandler(clip); }

    public static AudioHandler Play(string name) { return new AudioHandler(LocalizationManager.GetSound(name)); }

    public static PlayingSound PlayMusic(string name, float volume = 1f, bool loop = true) {
      return Play(name).Group(AudioGroupSettings.MUSIC).Volume(volume).Loop(loop).Start();
    }

    public static bool IsSoundPlaying(string name) {
      foreach(var sound in Instance.sounds)
        if(sound.IsPlaying() && sound.name == name) return true;
      return false;
    }

    public static void StopSound(string name) {
      foreach(var sound in Instance.sounds)
        if(sound.IsPlaying() && sound.name == name) sound.Stop();
    }

    public static void Release(int group) {
      foreach(var sound in Instance.sounds)
        if(sound.IsPlaying() && sound.stream.group == group) sound.Stop();
    }

    /// <summary>
    /// Only groups 0 to 2 are muted here; other groups made through GetGroup keep their own mute
    /// state.
    /// </summary>
    public static void MuteAllStreams(bool mute) {
      for(int i = 0; i < group_settings.Length; i++)
        GetGroup(i).Mute(mute);
    }

    internal static PlayingSound Start(AudioHandler handler, PlayingSound sound) {
      if(sound.clip == null) {
        Debug.LogWarning("AudioController: no clip to play");
        return sound;
      }
      var sounds = Instance.sounds;
      // A solo group stops every playing sound of its group before the new one starts.
      if(sound.stream.settings.isSoloGroup)
        Release(sound.stream.group);
      var source = handler.source;
      // A source set on the handler wins; otherwise an idle source already used by the same stream
      // is reused, and the loop ends at the first match.
      for(int i = 0; source == null && i < sounds.Count; i++) {
        if(sounds[i].stream == sound.stream && sounds[i].source != null && !sounds[i].source.isPlaying)
          source = sounds[i].source;
      }
      if(source == null) {
        var go = new GameObject(sound.stream.group == AudioGroupSettings.VOICE ? "Voice" : AudioGroupSettings.GetDefaultNameGroup(sound.stream.group));
        go.transform.SetParent(Instance.transform);
        source = go.AddComponent<AudioSource>();
      }
      // The chosen source may still belong to older sounds. Detaching it from them and dropping
      // every sound without a source leaves one entry per source, so the list does not grow with
      // each play.
      foreach(var other in sounds)
        if(other.source == source) other.source = null;
      sounds.RemoveAll(s => s.source == null);
      sound.source = source;
      // Anchors the play intervals, which are measured in seconds from here.
      sound.start_time = Time.time;
      source.clip = sound.clip;
      source.loop = handler.loop;
      source.pitch = handler.pitch;
      source.ignoreListenerPause = handler.ignore_pause;
      source.outputAudioMixerGroup = handler.mixer_group;
      // Volume and mute are set before Play, so the first frame already plays at the right level.
      sound.Apply();
      source.Play();
      sounds.Add(sound);
      return sound;
    }

    internal static void StopLater(PlayingSound sound, float delay) {
      Instance.StartCoroutine(StopAfter(sound, sound.source, delay));
    }

    static IEnumerator StopAfter(PlayingSound sound, AudioSource source, float delay) {
      yield return new WaitForSeconds(delay);
      // If the source went to another sound in the meantime, sound.source is null here, so the new
      // owner is not stopped.
      if(sound.source == source) sound.Stop();
    }

    internal static void Fade(AudioStream stream, float volume, float duration, bool ignore_pause) {
      Instance.StartCoroutine(FadeVolume(stream, volume, duration, ignore_pause));
    }

    static IEnumerator FadeVolume(AudioStream stream, float volume, float duration, bool ignore_pause) {
      // Each fade takes a new id; a newer fade on the stream makes this loop end and skips its
      // final set. Example: from 1 to 0 over 2 s gives 0.75 at t = 0.5. With duration 0 the loop
      // is skipped and the target is set at once.
      int id = ++stream.fade_id;
      float from = stream.volume;
      for(float t = 0; t < duration && id == stream.fade_id; t += ignore_pause ? Time.unscaledDeltaTime : Time.deltaTime) {
        stream.SetVolumeNow(Mathf.Lerp(from, volume, t / duration));
        yield return null;
      }
      if(id == stream.fade_id) stream.SetVolumeNow(volume);
    }
  }
}
