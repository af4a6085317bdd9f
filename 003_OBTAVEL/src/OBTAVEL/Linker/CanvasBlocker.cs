/*
 * Empty subclass that exposes OBTAVEL.CanvasBlocker under the UI/OBTAVEL component menu.
 */
namespace OBTAVEL.Linker {

	using OBTAVEL;
	using UnityEngine;

	[AddComponentMenu("UI/OBTAVEL/Canvas Blocker")]
	public class CanvasBlocker : OBTAVEL.CanvasBlocker {}
}
