/*
 * Empty subclass of OBTAVEL.Alignment that adds it to the Layout component menu.
 */
namespace OBTAVEL.Linker {

	using UnityEngine;

	[AddComponentMenu("Layout/Alignment Position", 5000)]
	public class Alignment : OBTAVEL.Alignment {}

}
