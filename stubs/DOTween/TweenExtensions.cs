// Stand-in for DOTween (DG.Tweening): tween settings, sequence building and tween control extensions.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// Setters here test only for null; DOTween's own setters also leave a killed tween
		/// unchanged.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
		/// <summary>
		/// Values below -1 pass through unchanged here, whereas DOTween turns them into -1, which
		/// means infinite loops.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { if (t != null) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; } return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null) t.delay = delay; return t; }
		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null) t.isRelative = isRelative; return t; }
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.unscaled = isIndependentUpdate; return t; }
		public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween { if (t != null) tweenParams.ApplyTo(t); return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }
		public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { if (t != null) t.onWaypointChange = action; return t; }

		public static Sequence Append(this Sequence s, Tween t) { return s?.Add(s.duration, t, null); }
		public static Sequence Join(this Sequence s, Tween t) { return s?.Add(s.lastAt, t, null); }
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return s?.Add(atPosition, t, null); }
		public static Sequence AppendInterval(this Sequence s, float interval) { if (s != null) s.duration += interval; return s; }
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return s?.Add(s.duration, null, callback); }
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active) return;
			if (complete) t.Finish();
			t.DoKill();
		}

		public static void Complete(this Tween t) { if (t != null && t.active) t.Finish(); }
		public static T Play<T>(this T t) where T : Tween { if (t != null && t.active) t.playing = true; return t; }
		public static T Pause<T>(this T t) where T : Tween { if (t != null && t.active) t.playing = false; return t; }

		public static void Restart(this Tween t, bool includeDelay = true)
		{
			if (t == null || !t.active) return;
			t.Rewind();
			if (!includeDelay) t.delayElapsed = t.delay;
			t.playing = true;
		}

		public static bool IsActive(this Tween t) { return t != null && t.active; }
		public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing; }
		public static bool IsComplete(this Tween t) { return t != null && t.active && t.isComplete; }
		public static float Duration(this Tween t, bool includeLoops = true) { return t == null ? 0 : includeLoops ? t.FullDuration : t.duration; }
		public static float Elapsed(this Tween t, bool includeLoops = true) { return t == null ? 0 : includeLoops ? t.position : t.position - t.completedLoops * t.duration; }
	}
}
