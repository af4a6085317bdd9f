/*
 * Empty subclass that exposes the localization LangButton under the UI/OBTAVEL component menu.
 */
namespace OBTAVEL.Linker {

	using UnityEngine;
	using OBTAVEL.Localization;

	[AddComponentMenu("UI/OBTAVEL/Lang Button", 100)]
	public class LangButton : OBTAVEL.Localization.LangButton {}
}
