/*
 * Empty subclass of OBTAVEL.PausePanel, adding no members or menu entry.
 */
namespace OBTAVEL.Linker {

	using UnityEngine;
	using OBTAVEL;

	public class PausePanel : OBTAVEL.PausePanel { }

}
