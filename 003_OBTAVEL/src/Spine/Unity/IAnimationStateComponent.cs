/*
 * A component that exposes its Spine AnimationState to callers.
 */
namespace Spine.Unity {
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}
}
