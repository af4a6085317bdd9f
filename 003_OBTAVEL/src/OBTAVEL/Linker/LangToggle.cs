/*
 * Empty subclass that exposes the localization LangToggle under the UI/OBTAVEL component menu.
 */
namespace OBTAVEL.Linker {

	using UnityEngine;
	using OBTAVEL.Localization;

	[AddComponentMenu("UI/OBTAVEL/Lang Toggle", 200)]
	public class LangToggle : OBTAVEL.Localization.LangToggle { }

}
