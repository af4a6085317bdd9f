// Stand-in for the Spine runtime (Spine.Unity): skeleton components that play named animations over the engine's frames; no drawing.
using System;
using UnityEngine;

namespace Spine.Unity
{
	// The skeleton's animations and their durations in seconds, as the host or a JSON resource gives them.
	public class SkeletonDataAsset : ScriptableObject
	{
		public string[] animationNames = new string[0];
		public float[] animationDurations = new float[0];
		SkeletonData data;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (data != null) return data;
			data = new SkeletonData { Name = name };
			for (int i = 0; i < animationNames.Length; i++)
				data.animations.Add(new Animation(animationNames[i], i < animationDurations.Length ? animationDurations[i] : 1));
			return data;
		}

		public AnimationStateData GetAnimationStateData() { return new AnimationStateData(GetSkeletonData(false)); }
	}

	public class MeshGenerator { }

	[RequireComponent(typeof(MeshRenderer))]
	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string initialSkinName;
		[NonSerialized] public bool valid;
		SkeletonDataAsset loadedAsset;
		Skeleton _skeleton;

		public Skeleton skeleton { get { Initialize(false); return _skeleton; } }
		public Skeleton Skeleton { get { return skeleton; } }
		public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }

		public virtual void Awake() { Initialize(false); }

		// Builds the skeleton once, and again when asked to overwrite or when the data asset was changed since.
		public virtual void Initialize(bool overwrite)
		{
			if (valid && !overwrite && ReferenceEquals(loadedAsset, skeletonDataAsset)) return;
			valid = true;
			loadedAsset = skeletonDataAsset;
			_skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData { Name = name });
			if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") _skeleton.SetSkin(initialSkinName);
			OnInitialized();
		}

		internal virtual void OnInitialized() { }
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		AnimationState _state;
		public bool loop;
		public float timeScale = 1;
		[SerializeField] protected string _animationName;

		public AnimationState state { get { Initialize(false); return _state; } }
		public AnimationState AnimationState { get { return state; } }

		public string AnimationName
		{
			get { var entry = state.GetCurrent(0); return entry == null ? null : entry.Animation.Name; }
			set
			{
				var entry = state.GetCurrent(0);
				if (_animationName == value && entry != null && entry.Loop == loop) return;
				_animationName = value;
				if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
				else state.SetAnimation(0, value, loop);
			}
		}

		internal override void OnInitialized()
		{
			_state = new AnimationState(new AnimationStateData(skeleton.Data));
			if (!string.IsNullOrEmpty(_animationName)) _state.SetAnimation(0, _animationName, loop);
		}

		void Update()
		{
			float dt = Time.deltaTime * timeScale;
			skeleton.Update(dt);
			// Unlike spine-unity, the state is not applied to the skeleton afterwards, so no bone
			// or attachment is posed.
			state.Update(dt);
		}
	}
}
