using UnityEngine;
using UnityEngine.EventSystems;

namespace OBTAVEL.Linker
{
	/// <summary>
	/// This script receive and process input event like pointer click or pointer up\down.
	/// </summary>
	[AddComponentMenu("OBTAVEL Utile/Pointer Click Handler")]
	public class PointerClickHandler : OBTAVEL.PointerClickHandler
	{		
	}
}
