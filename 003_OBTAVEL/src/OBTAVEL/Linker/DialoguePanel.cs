/*
 * Empty subclass that exposes OBTAVEL.DialoguePanel under the UI/OBTAVEL component menu.
 */
namespace OBTAVEL.Linker {

	using UnityEngine;
	using OBTAVEL;

	[AddComponentMenu("UI/OBTAVEL/Dialogue Panel", 200)]
	public class DialoguePanel : OBTAVEL.DialoguePanel {}

}
