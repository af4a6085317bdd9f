/*
 * Empty subclass of OBTAVEL.ServiceMessage, adding no members or menu entry.
 */
namespace OBTAVEL.Linker {

	using UnityEngine;
	using OBTAVEL;

	public class ServiceMessage : OBTAVEL.ServiceMessage { }

}
