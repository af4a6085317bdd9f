/*
 * Flags for how bones inherit parent transforms.
 */
namespace Spine {
	[System.Flags]
	public enum TransformMode {
		/// <summary>
		/// OnlyTranslation 7 is NoRotationOrReflection 1 combined with NoScaleOrReflection 6.
		/// </summary>
		Normal = 0, OnlyTranslation = 7, NoRotationOrReflection = 1,
		NoScale = 2, NoScaleOrReflection = 6
	}
}
