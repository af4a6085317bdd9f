// Stand-in for DOTween (DG.Tweening): the tween manager, DOTween and DOVirtual statics, and the hidden updater object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent instance;

		internal static T Add<T>(T t) where T : Tween
		{
			if (instance == null)
			{
				tweens.Clear();
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				instance = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
			return t;
		}

		internal static void Update(float deltaTime, float unscaledDeltaTime)
		{
			foreach (var t in tweens.ToArray())
			{
				if (!t.active || t.inSequence) continue;
				if (t.TargetGone) { t.DoKill(true); continue; }
				if (!t.playing) continue;
				float dt = (t.unscaled ? unscaledDeltaTime : deltaTime) * t.timeScale;
				if (t.delayElapsed < t.delay)
				{
					t.delayElapsed += dt;
					if (t.delayElapsed < t.delay) continue;
					dt = t.delayElapsed - t.delay;
				}
				try { t.Goto(t.position + dt); }
				catch (Exception e) { Debug.LogWarning("DOTween: a tween failed and was killed: " + Tween.Describe(e)); t.DoKill(true); }
			}
			tweens.RemoveAll(t => !t.active || t.inSequence);
		}

		internal static void Forget(DOTweenComponent component)
		{
			if (!ReferenceEquals(component, instance)) return;
			instance = null;
			tweens.Clear();
		}

		static int Each(Predicate<Tween> match, Action<Tween> action)
		{
			int n = 0;
			foreach (var t in tweens.ToArray())
				if (t.active && !t.inSequence && match(t)) { action(t); n++; }
			return n;
		}

		static bool Is(Tween t, object targetOrId) { return ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId); }

		internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			var t = new Tweener { target = target, duration = duration };
			T from = default, to = endValue;
			t.startup = () => { from = getter(); to = t.isRelative ? add(from, endValue) : endValue; };
			t.apply = p => setter(lerp(from, to, p));
			return Add(t);
		}

		internal static Tweener Custom(object target, float duration, Action startup, Action<float> apply)
		{
			return Add(new Tweener { target = target, duration = duration, startup = startup, apply = apply });
		}

		internal static float Lerp(float a, float b, float p) { return a + (b - a) * p; }
		internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) { return a + (b - a) * p; }
		internal static Color Lerp(Color a, Color b, float p) { return new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p)); }
		internal static Color Add(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }

		public static Sequence Sequence() { return Add(new Sequence()); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { return Make(null, getter, setter, endValue, duration, Lerp, (a, b) => a + b); }
		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) { return Make(null, getter, setter, endValue, duration, Lerp, (a, b) => a + b); }

		public static int Kill(object targetOrId, bool complete = false) { return Each(t => Is(t, targetOrId), t => TweenExtensions.Kill(t, complete)); }
		public static int KillAll(bool complete = false) { return Each(t => true, t => TweenExtensions.Kill(t, complete)); }
		public static int Pause(object targetOrId) { return Each(t => Is(t, targetOrId) && t.playing, t => t.playing = false); }
		public static int PauseAll() { return Each(t => t.playing, t => t.playing = false); }
		public static int PlayAll() { return Each(t => !t.playing, t => t.playing = true); }
		public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false) { return Each(t => Is(t, targetOrId) && (t.playing || !alsoCheckIfIsPlaying), t => { }) > 0; }

		public static List<Tween> PlayingTweens()
		{
			var list = tweens.FindAll(t => t.active && !t.inSequence && t.playing);
			return list.Count > 0 ? list : null;
		}

		public static void Clear(bool destroy = false)
		{
			foreach (var t in tweens) t.DoKill(true);
			tweens.Clear();
			if (destroy && instance != null) UnityEngine.Object.Destroy(instance.gameObject);
			if (destroy) instance = null;
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var s = DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback);
			s.unscaled = ignoreTimeScale;
			return s;
		}
	}

	public class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime); }
		void OnDestroy() { DOTween.Forget(this); }
	}
}
