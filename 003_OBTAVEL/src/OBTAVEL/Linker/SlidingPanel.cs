/*
 * The localization SlidingPanel, listed in the UI/OBTAVEL add-component menu.
 */
namespace OBTAVEL.Linker {

	using UnityEngine;
	using OBTAVEL.Localization;

	[AddComponentMenu("UI/OBTAVEL/Sliding Panel", 300)]
	public class SlidingPanel : OBTAVEL.Localization.SlidingPanel { }

}
