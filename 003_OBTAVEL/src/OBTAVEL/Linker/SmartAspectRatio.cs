/*
 * Empty subclass that exposes OBTAVEL.SmartAspectRatio under the OBTAVEL Utile component menu.
 */
namespace OBTAVEL.Linker {

	using UnityEngine;
	using OBTAVEL;

	[AddComponentMenu("OBTAVEL Utile/Smart Aspect Ratio")]
	public class SmartAspectRatio : OBTAVEL.SmartAspectRatio {}

}
