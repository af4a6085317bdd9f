// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence and TweenParams, advanced by the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce }
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	public struct Color2
	{
		public Color ca, cb;
		public Color2(Color ca, Color cb) { this.ca = ca; this.cb = cb; }
	}

	public abstract class Tween
	{
		public float timeScale = 1;
		public object id, target;
		public TweenCallback onUpdate, onStepComplete, onComplete, onKill;
		public TweenCallback<int> onWaypointChange;
		internal TweenCallback onStart;
		internal float duration, delay, delayElapsed, position;
		internal int loops = 1, completedLoops;
		internal LoopType loopType;
		internal Ease ease = Ease.Linear;
		internal bool isRelative, unscaled, active = true, playing = true, started, isComplete, inSequence;

		internal float FullDuration { get { return duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops; } }
		internal bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

		internal abstract void Startup();
		internal abstract void Render(float loopPos, int loop);

		// Eased progress of one loop; Yoyo plays odd loops backwards, Incremental adds one whole change a loop.
		internal float Progress(float loopPos, int loop)
		{
			float t = duration > 0 ? Mathf.Clamp01(loopPos / duration) : 1;
			if (loopType == LoopType.Yoyo && (loop & 1) == 1) t = 1 - t;
			return EaseCurve.Evaluate(ease, t) + (loopType == LoopType.Incremental ? loop : 0);
		}

		// Moves to a time since the start (delay excluded), raising the callbacks passed on the way.
		internal void Goto(float to)
		{
			if (isComplete || !active) return;
			if (!started) { started = true; Startup(); Call(onStart); if (!active) return; }
			float full = FullDuration;
			bool done = to >= full;
			if (done) to = full;
			int n = done ? Math.Max(loops, 1) : (int)(to / duration);
			while (completedLoops < n - (done ? 1 : 0))
			{
				Render(duration, completedLoops++);
				Call(onStepComplete);
				if (!active) return;
			}
			position = to;
			if (done) Render(duration, n - 1); else Render(to - n * duration, n);
			Call(onUpdate);
			if (!done || !active) return;
			completedLoops = n;
			isComplete = true;
			Call(onStepComplete);
			if (active) Call(onComplete);
			if (!inSequence) DoKill();
		}

		// Back to the start values, ready to play again.
		internal virtual void Rewind()
		{
			if (started) Render(0, 0);
			position = delayElapsed = 0;
			completedLoops = 0;
			isComplete = false;
		}

		internal void Finish()
		{
			if (loops >= 0 && !inSequence) { delayElapsed = delay; Goto(FullDuration); }
		}

		internal void DoKill(bool silent = false)
		{
			if (!active) return;
			active = playing = false;
			if (!silent) Call(onKill);
		}

		internal static string Describe(Exception e) { return e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim(); }

		internal static void Call(TweenCallback cb)
		{
			if (cb == null) return;
			try { cb(); }
			catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + Describe(e)); }
		}
	}

	public class Tweener : Tween
	{
		internal Action startup;
		internal Action<float> apply;

		internal Tweener() { ease = DOTween.defaultEaseType; }
		internal override void Startup() { if (!TargetGone) startup?.Invoke(); }
		internal override void Render(float loopPos, int loop) { if (!TargetGone) apply(Progress(loopPos, loop)); }
	}

	public sealed class Sequence : Tween
	{
		class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }

		readonly List<Item> items = new List<Item>();
		internal float lastAt;
		int lastLoop;

		internal Sequence() { }

		internal Sequence Add(float at, Tween t, TweenCallback callback)
		{
			if (t != null)
			{
				if (t.loops < 0) t.loops = 1;
				t.inSequence = true;
				duration = Math.Max(duration, at + t.delay + t.FullDuration);
			}
			else duration = Math.Max(duration, at);
			items.Add(new Item { at = at, tween = t, callback = callback });
			lastAt = at;
			return this;
		}

		internal override void Startup() { }

		internal override void Render(float loopPos, int loop)
		{
			if (loop != lastLoop) { RewindItems(); lastLoop = loop; }
			float time = Progress(loopPos, loop) * duration;
			foreach (var it in items.ToArray())
			{
				if (it.done || time < it.at) continue;
				if (it.callback != null) { it.done = true; Call(it.callback); }
				else if (time - it.at >= it.tween.delay)
				{
					it.tween.Goto(time - it.at - it.tween.delay);
					it.done = it.tween.isComplete;
				}
				if (!active) return;
			}
		}

		void RewindItems()
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				items[i].done = false;
				items[i].tween?.Rewind();
			}
		}

		internal override void Rewind()
		{
			RewindItems();
			lastLoop = 0;
			position = delayElapsed = 0;
			completedLoops = 0;
			isComplete = false;
		}
	}

	public class TweenParams
	{
		Ease? ease;
		bool? unscaled;
		TweenCallback onComplete;

		public TweenParams SetEase(Ease ease, float? overshootOrAmplitude = null, float? period = null) { this.ease = ease; return this; }
		public TweenParams SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
		public TweenParams OnComplete(TweenCallback action) { onComplete = action; return this; }

		internal void ApplyTo(Tween t)
		{
			if (ease.HasValue) t.ease = ease.Value;
			if (unscaled.HasValue) t.unscaled = unscaled.Value;
			if (onComplete != null) t.onComplete = onComplete;
		}
	}

	static class EaseCurve
	{
		const float Back = 1.70158f;

		internal static float Evaluate(Ease e, float t)
		{
			const float pi = Mathf.PI;
			if (e >= Ease.InQuad && e <= Ease.InOutQuint)
			{
				int n = 2 + (e - Ease.InQuad) / 3, kind = (e - Ease.InQuad) % 3;
				if (kind == 0) return Pow(t, n);
				if (kind == 1) return 1 - Pow(1 - t, n);
				return t < 0.5f ? Pow(2, n - 1) * Pow(t, n) : 1 - Pow(2 - 2 * t, n) / 2;
			}
			switch (e)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1 - Mathf.Cos(t * pi / 2);
				case Ease.OutSine: return Mathf.Sin(t * pi / 2);
				case Ease.InOutSine: return (1 - Mathf.Cos(pi * t)) / 2;
				case Ease.InExpo: return t <= 0 ? 0 : Pow(2, 10 * t - 10);
				case Ease.OutExpo: return t >= 1 ? 1 : 1 - Pow(2, -10 * t);
				case Ease.InOutExpo: return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? Pow(2, 20 * t - 10) / 2 : (2 - Pow(2, 10 - 20 * t)) / 2;
				case Ease.InCirc: return 1 - Mathf.Sqrt(1 - t * t);
				case Ease.OutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
				case Ease.InOutCirc: return t < 0.5f ? Evaluate(Ease.InCirc, 2 * t) / 2 : 0.5f + Evaluate(Ease.OutCirc, 2 * t - 1) / 2;
				case Ease.InElastic: return t <= 0 || t >= 1 ? t : -Pow(2, 10 * t - 10) * Mathf.Sin((10 * t - 10.75f) * 2 * pi / 3);
				case Ease.OutElastic: return t <= 0 || t >= 1 ? t : Pow(2, -10 * t) * Mathf.Sin((10 * t - 0.75f) * 2 * pi / 3) + 1;
				case Ease.InOutElastic: return t < 0.5f ? Evaluate(Ease.InElastic, 2 * t) / 2 : 0.5f + Evaluate(Ease.OutElastic, 2 * t - 1) / 2;
				case Ease.InBack: return t * t * ((Back + 1) * t - Back);
				case Ease.OutBack: return 1 - Evaluate(Ease.InBack, 1 - t);
				case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2 * t) / 2 : 0.5f + Evaluate(Ease.OutBack, 2 * t - 1) / 2;
				case Ease.InBounce: return 1 - Evaluate(Ease.OutBounce, 1 - t);
				case Ease.OutBounce:
					if (t < 1 / 2.75f) return 7.5625f * t * t;
					if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
				case Ease.InOutBounce: return t < 0.5f ? Evaluate(Ease.InBounce, 2 * t) / 2 : 0.5f + Evaluate(Ease.OutBounce, 2 * t - 1) / 2;
				default: return Evaluate(Ease.OutQuad, t);
			}
		}

		static float Pow(float a, float b) { return (float)Math.Pow(a, b); }
	}
}
