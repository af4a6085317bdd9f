/*
 * Mixing direction, In or Out; In is the zero default.
 */
namespace Spine {
	public enum MixDirection {
		In, Out
	}
}
