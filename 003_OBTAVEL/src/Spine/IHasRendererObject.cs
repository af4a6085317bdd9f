/*
 * Exposes an untyped renderer object that callers must cast themselves.
 */
using UnityEngine;

namespace Spine {
	public interface IHasRendererObject {
		object RendererObject { get; }
	}
}
