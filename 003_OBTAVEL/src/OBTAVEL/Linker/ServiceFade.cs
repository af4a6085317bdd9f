/*
 * Empty subclass of OBTAVEL.ServiceFade, adding no members or menu entry.
 */
namespace OBTAVEL.Linker {
	using UnityEngine;
	using OBTAVEL;

	public class ServiceFade : OBTAVEL.ServiceFade {}

}
