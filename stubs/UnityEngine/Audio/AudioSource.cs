// Stand-in for UnityEngine: AudioSource and AudioListener. A clip plays for its length / pitch in game time and each Play is logged.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		internal static readonly HashSet<AudioSource> playing = new HashSet<AudioSource>();
		float m_Pitch = 1f, m_Time, m_Mark;
		bool m_Playing, m_Paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool ignoreListenerPause { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		public float pitch { get => m_Pitch; set { Advance(); m_Pitch = value; } }
		public float time { get { Advance(); return m_Time; } set { Advance(); m_Time = value; } }
		public bool isPlaying { get { Advance(); return m_Playing && !m_Paused; } }

		bool Running => m_Playing && !m_Paused && !(AudioListener.pause && !ignoreListenerPause);

		// Moves the play head by the game time passed since the last look; a clip that is not looped ends at its length.
		internal void Advance()
		{
			float now = Time.time;
			if (m_Playing && this == null) m_Playing = false;
			if (m_Playing && !isActiveAndEnabled) { m_Playing = false; m_Time = 0f; }
			if (Running)
			{
				// The play head runs on game time, so Time.timeScale speeds it up or stops it;
				// Unity plays audio at its own rate whatever the timeScale.
				m_Time += (now - m_Mark) * Mathf.Abs(m_Pitch);
				float length = clip != null ? clip.length : 0f;
				if (m_Time >= length)
				{
					if (loop && length > 0f) m_Time %= length;
					else { m_Playing = false; m_Time = 0f; }
				}
			}
			m_Mark = now;
			if (!m_Playing) playing.Remove(this);
		}

		public void Play()
		{
			if (clip == null || !isActiveAndEnabled) return;
			Advance();
			m_Playing = true; m_Paused = false; m_Time = 0f;
			playing.Add(this);
			EngineHost.Print((name.ToLowerInvariant().Contains("voice") ? "[voice] " : "[sound] ") + clip.name + (mute || volume <= 0f ? " (muted)" : ""));
		}

		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null && isActiveAndEnabled) EngineHost.Print((name.ToLowerInvariant().Contains("voice") ? "[voice] " : "[sound] ") + clip.name + (mute || volume * volumeScale <= 0f ? " (muted)" : ""));
		}

		public void Stop() { Advance(); m_Playing = false; m_Paused = false; m_Time = 0f; playing.Remove(this); }
		public void Pause() { Advance(); m_Paused = m_Playing; }
		public void UnPause() { Advance(); m_Paused = false; }
	}

	public class AudioListener : Behaviour
	{
		static bool s_Pause;
		public static float volume { get; set; } = 1f;
		public static bool pause
		{
			get => s_Pause;
			set { foreach (var s in new List<AudioSource>(AudioSource.playing)) s.Advance(); s_Pause = value; }
		}
		internal static void ResetAudio() { s_Pause = false; volume = 1f; AudioSource.playing.Clear(); }
	}
}
