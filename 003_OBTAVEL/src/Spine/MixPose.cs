/*
 * Pose to mix from: Setup, Current or CurrentLayered; Setup is the default.
 */
namespace Spine {
	public enum MixPose {
		Setup, Current, CurrentLayered
	}
}
