/*
 * Handler type for Spine events; Event resolves to Spine.Event through the enclosing namespace.
 */
namespace Spine.Unity.Playables {
	public delegate void SpineEventDelegate (Event e);
}
