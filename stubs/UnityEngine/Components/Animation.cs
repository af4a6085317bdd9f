// Stand-in for UnityEngine: Animator, Animation and placeholder clips (a state name and a running time; nothing moves).
using System;
using System.Linq;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public AnimatorUpdateMode updateMode;
		float m_Speed = 1f;
		[NonSerialized] internal string m_State;
		[NonSerialized] float m_Norm, m_At;
		[NonSerialized] bool m_Run;

		float Clock => updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;
		/// <summary>
		/// A state here is simply a clip looked up by its clip name, whereas in Unity a state is a
		/// node of the controller whose name need not match its clip's.
		/// </summary>
		internal AnimationClip Clip(string name) => runtimeAnimatorController?.animationClips?.FirstOrDefault(c => c != null && c.name == name);
		internal float normalizedTime => m_Norm + (m_Run ? (Clock - m_At) * m_Speed / Mathf.Max(Clip(m_State)?.length ?? 1f, 1e-4f) : 0f);
		void Rebase() { m_Norm = normalizedTime; m_At = Clock; }
		public float speed { get => m_Speed; set { Rebase(); m_Speed = value; } }

		void OnEnable()
		{
			if (m_State == null) { m_State = runtimeAnimatorController?.animationClips?.FirstOrDefault(c => c != null)?.name; m_Norm = 0f; }
			m_At = Clock; m_Run = true;
		}
		void OnDisable() { Rebase(); m_Run = false; }

		/// <summary>
		/// The layer argument is ignored in this stub, unlike Unity, which looks the state up on
		/// the given layer.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (Clip(stateName) == null) { Debug.LogWarning($"Animator.GotoState: State could not be found ({stateName})"); return; }
			if (m_State == stateName && float.IsNegativeInfinity(normalizedTime)) return;
			m_State = stateName;
			m_Norm = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			m_At = Clock;
		}
		// A trigger moves to the state of the same name, from its start.
		public void SetTrigger(string name)
		{
			if (Clip(name) != null) Play(name, -1, 0f);
			else Debug.LogWarning($"Parameter '{name}' does not exist.");
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		[NonSerialized] internal AnimationClip m_Playing;
		[NonSerialized] float m_Start;

		void OnEnable() { if (playAutomatically && clip != null && m_Playing == null) Play(); }
		public bool isPlaying => m_Playing != null && (m_Playing.isLooping || Time.time - m_Start < m_Playing.length);
		public bool Play() { if (clip == null) return false; m_Playing = clip; m_Start = Time.time; return true; }
		public void Stop() => m_Playing = null;
	}
}
