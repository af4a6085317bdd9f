/*
 * Minimal contract of one parameterless Update call, which IConstraint extends.
 */
namespace Spine {
	public interface IUpdatable {
		void Update ();
	}
}
