/*
 * Empty subclass of OBTAVEL.WarningPanel, adding no members or menu entry.
 */
namespace OBTAVEL.Linker {

	using UnityEngine;
	using OBTAVEL;

	public class WarningPanel : OBTAVEL.WarningPanel { }

}
