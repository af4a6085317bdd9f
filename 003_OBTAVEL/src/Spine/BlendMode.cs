/*
 * Blend modes for drawing images; an unset value means Normal.
 */
namespace Spine {
	/// <summary>Determines how images are blended with existing pixels when drawn.</summary>
	public enum BlendMode {
		Normal,
		Additive,
		Multiply,
		Screen
	}
}
