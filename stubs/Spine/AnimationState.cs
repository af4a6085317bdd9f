// Stand-in for the Spine runtime (Spine): AnimationState and TrackEntry, tracks of named animations that play for their durations and raise their events.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class TrackEntry
	{
		internal TrackEntry next, mixingFrom;
		public float trackTime;
		public Animation Animation { get; internal set; }
		public int TrackIndex { get; internal set; }
		public bool Loop { get; set; }
		public float Delay { get; set; }
		public float TrackTime { get { return trackTime; } set { trackTime = value; } }
		public float TrackEnd { get; set; } = float.MaxValue;
		public float TimeScale { get; set; } = 1;
		public float AnimationStart { get; set; }
		public float AnimationEnd { get; set; }

		public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Complete;
		public event AnimationState.TrackEntryEventDelegate Event;

		internal void Raise(int kind)
		{
			var d = kind == 0 ? Start : kind == 1 ? Interrupt : kind == 2 ? End : Complete;
			d?.Invoke(this);
		}

		public override string ToString() { return Animation == null ? "<none>" : Animation.Name; }
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
		public event TrackEntryDelegate Start, Interrupt, End, Complete;
		/// <summary>
		/// Never raised here, because the animations carry no event keys; Spine raises it for each
		/// keyed event that the track time passes.
		/// </summary>
		public event TrackEntryEventDelegate Event;

		const int StartEvent = 0, InterruptEvent = 1, EndEvent = 2, CompleteEvent = 3;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		readonly List<Action> queue = new List<Action>();
		bool draining;

		public AnimationStateData Data { get; }
		public float TimeScale { get; set; } = 1;

		public AnimationState(AnimationStateData data) { Data = data; }

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) { return SetAnimation(trackIndex, Data.SkeletonData.FindAnimation(animationName), loop); }

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			var entry = NewEntry(trackIndex, animation, loop);
			SetCurrent(trackIndex, entry);
			Drain();
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) { return AddAnimation(trackIndex, Data.SkeletonData.FindAnimation(animationName), loop, delay); }

		// Queued after the last entry of the track; a delay of 0 or less means when that entry ends (a looping one at the end of its current loop).
		public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
		{
			var entry = NewEntry(trackIndex, animation, loop);
			var last = GetCurrent(trackIndex);
			while (last != null && last.next != null) last = last.next;
			if (last == null) { SetCurrent(trackIndex, entry); Drain(); }
			else
			{
				last.next = entry;
				if (delay <= 0)
				{
					float d = last.AnimationEnd - last.AnimationStart;
					// Spine also subtracts the mix duration set between the two animations, and
					// for a non-looping entry it uses the larger of the duration and the track
					// time.
					delay = d == 0 ? 0 : delay + (last.Loop ? d * (1 + (int)(last.trackTime / d)) : d);
				}
			}
			entry.Delay = delay;
			return entry;
		}

		public void ClearTracks()
		{
			for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
		}

		public void ClearTrack(int trackIndex)
		{
			var current = GetCurrent(trackIndex);
			if (current == null) return;
			tracks[trackIndex] = null;
			for (var e = current; e != null; e = e.mixingFrom) Queue(e, EndEvent);
			current.next = current.mixingFrom = null;
			Drain();
		}

		// Advances every track; an entry that is replaced ends on the next update, once the new one has been shown.
		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				var current = tracks[i];
				if (current == null) continue;
				// There is no crossfade here, so the replaced entry simply ends; Spine mixes it
				// out over the mix duration before ending it.
				for (var e = current.mixingFrom; e != null; e = e.mixingFrom) Queue(e, EndEvent);
				current.mixingFrom = null;
				float d = delta * current.TimeScale;
				if (current.Delay > 0)
				{
					current.Delay -= d;
					if (current.Delay > 0) continue;
					d = -current.Delay;
					current.Delay = 0;
				}
				float before = current.trackTime;
				current.trackTime += d;
				float duration = current.AnimationEnd - current.AnimationStart;
				if (duration > 0 && (current.Loop ? (int)(before / duration) < (int)(current.trackTime / duration) : before < duration && current.trackTime >= duration))
					Queue(current, CompleteEvent);
				var next = current.next;
				if (next != null && current.trackTime >= next.Delay)
				{
					next.trackTime = current.trackTime - next.Delay;
					next.Delay = 0;
					SetCurrent(i, next);
				}
				else if (next == null && current.trackTime >= current.TrackEnd)
				{
					tracks[i] = null;
					Queue(current, EndEvent);
				}
			}
			Drain();
		}

		TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
		{
			if (animation == null) throw new ArgumentNullException(nameof(animation));
			return new TrackEntry { Animation = animation, TrackIndex = trackIndex, Loop = loop, AnimationEnd = animation.Duration };
		}

		void SetCurrent(int index, TrackEntry entry)
		{
			while (tracks.Count <= index) tracks.Add(null);
			var from = tracks[index];
			tracks[index] = entry;
			if (from != null)
			{
				Queue(from, InterruptEvent);
				entry.mixingFrom = from;
				from.next = null;
			}
			Queue(entry, StartEvent);
		}

		void Queue(TrackEntry entry, int kind)
		{
			queue.Add(() =>
			{
				entry.Raise(kind);
				var d = kind == StartEvent ? Start : kind == InterruptEvent ? Interrupt : kind == EndEvent ? End : Complete;
				d?.Invoke(entry);
			});
		}

		void Drain()
		{
			if (draining) return;
			draining = true;
			try { for (int i = 0; i < queue.Count; i++) queue[i](); }
			finally { queue.Clear(); draining = false; }
		}
	}
}
